// Namespaces that files of this assembly import but that hold no types of their own here.
namespace Obnevio.Util { }
namespace Obnevio.FieldsViewer.i18n { }
namespace Obnevio.FieldsViewer.Controls.UIB { }
