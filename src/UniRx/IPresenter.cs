namespace UniRx
{
    /// <summary>
    /// Interface for IPresenter, that has unconcrete T.
    /// </summary>
    public interface IPresenter
    {
        /// <summary>
        /// HierarchyUp Presenter(maybe Parent only used).
        /// </summary>
        IPresenter Parent { get; }

        /// <summary>
        /// Get View.
        /// </summary>
        UnityEngine.GameObject gameObject { get; }

        /// <summary>
        /// Register Parent
        /// </summary>
        void RegisterParent(IPresenter parent);

        // Event Propagation(Low-Level API)

        /// <summary>
        /// Initialize value.
        /// </summary>
        void InitializeCore();

        // State Propagation

        /// <summary>
        /// Capture Event(Low-Level API, First to End).
        /// </summary>
        void StartCapturePhase();
    }
}
