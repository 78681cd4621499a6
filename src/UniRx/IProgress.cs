namespace UniRx
{
    /// <summary>Represents standard progress notification.</summary>
    public interface IProgress<T>
    {
        /// <summary>Notify value.</summary>
        void Report(T value);
    }
}
