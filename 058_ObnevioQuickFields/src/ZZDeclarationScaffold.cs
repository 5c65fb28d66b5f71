// TEMPORARY scaffold while 058 is being joined (not in the build): stands for the 028 image viewer classes until they exist; to be deleted with the restore of the five overrides it replaces.
namespace Obnevio.BatchProcessor.UI {
public enum ImageRotation { None, Rotate90, Rotate180, Rotate270 }
 public class ImageCommands { public ImageCommands(System.Windows.Forms.RightToLeft r, bool b){} protected virtual bool CanRotateCurrentImage(Obnevio.CommandUpdateArgs e){return false;} protected virtual void RotateClicked(object s, Obnevio.CommandClickedArgs a){} }
 public class ImageControl : System.Windows.Forms.Control { public string Filename; public void RotateImage(ImageRotation r){} }
 public class DisplayUpperToolbar : Obnevio.Project.LfToolbar { protected virtual void ConstructToolbar(){} protected virtual void OnInitialize(System.IServiceProvider p){} }
 public class DisplayLowerToolbar : Obnevio.Project.LfToolbar { public DisplayLowerToolbar(bool b){} }
}
namespace Obnevio.BatchProcessor.Viewers { public class ImageViewer : System.Windows.Forms.UserControl { public Obnevio.BatchProcessor.UI.ImageControl ImageControl; protected virtual void OnBeforeViewImage(string f, Obnevio.BatchProcessor.ImageViewerDisplayOptions o){} } }
