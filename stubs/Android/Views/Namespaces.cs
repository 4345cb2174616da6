// Android の Android.Views・Android.Widget 名前空間（Mono.Android）の代わり。
// アプリのコードがこれらを using するため名前空間だけを用意する（型は使われていない）。
namespace Android.Views
{
    internal static class NamespaceMarker
    {
    }
}

namespace Android.Widget
{
    internal static class NamespaceMarker
    {
    }
}
