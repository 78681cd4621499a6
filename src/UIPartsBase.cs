using Core.Base;

// UIPartsManagerが読み込むUIパーツのルートに付くスクリプト.
public class UIPartsBase : CachedMonoBehaviour
{
}
