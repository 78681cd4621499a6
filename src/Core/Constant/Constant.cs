// Shared constants of the Core layer; Define.DEFAULT_STACK_TIME is the scenes' default wait step.
namespace Core
{
    public static class Constant
    {
        public static class Define
        {
            public const float DEFAULT_STACK_TIME = SceneBase._DEFAULT_STACK_TIME_;
        }
    }
}
