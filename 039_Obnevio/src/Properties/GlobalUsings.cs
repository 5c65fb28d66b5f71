// The assembly's own PropertyValueChangedEventArgs is meant where a file imports both
// Obnevio.ComponentModel and System.Windows.Forms (the edit panels).
global using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;
