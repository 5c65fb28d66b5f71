// Namespaces that files of this assembly import but that hold no types of their own here.
namespace Obnevio.Util { }
namespace Obnevio.Wrapper { }
namespace Obnevio.Project.Tools { }
namespace Obnevio.ComponentModel.Serialization { }
namespace Obnevio.Security { }
namespace Obnevio.Project.Resources { }
namespace Obnevio.Internal { }
namespace Obnevio.Extensibility.Resources { }
namespace Obnevio.Project.Exceptions { }
namespace Obnevio.Project.Drawing { }
namespace Obnevio.Dragging { }
namespace Obnevio.Configuration.Design { }
