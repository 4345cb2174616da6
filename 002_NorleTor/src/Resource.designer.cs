#pragma warning disable 1591
namespace NorleTor {
	public partial class Resource {
	}
}
