using System.Windows;

namespace DrameMex {
	public partial class App : Application {
	}
}
