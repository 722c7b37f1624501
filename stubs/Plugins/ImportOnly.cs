// Stands in for the Rewired and Crystal plug-ins, whose namespaces src only imports.
namespace Rewired {
	internal class Placeholder {
	}
}

namespace Rewired.UI.ControlMapper {
	internal class Placeholder {
	}
}

namespace Crystal {
	internal class Placeholder {
	}
}
