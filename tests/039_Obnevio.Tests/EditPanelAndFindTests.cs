using System;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;
using Obnevio.UI.FindReplace;
using Xunit;

public class EditPanelAndFindTests
{
    [Flags]
    public enum Sides : byte { Left = 1, Top = 2, Right = 4 }

    [Fact]
    public void ThreeCheckedFlagsOfAByteEnumGiveTheirSum()
    {
        // Every check box is ticked, so all three flags must be combined.
        using (EditRadioEnumControl control = new EditRadioEnumControl(typeof(Sides), (Type)null, null))
        {
            foreach (Control box in control.Controls)
            {
                if (box is CheckBox)
                    ((CheckBox)box).Checked = true;
            }
            Assert.Equal(Sides.Left | Sides.Top | Sides.Right, control.GetValue());
        }
    }

    [Fact]
    public void WholeWordReplaceKeepsTheLineBreakAfterTheWord()
    {
        FindReplaceSource source = new FindReplaceSource("a", "a", "a.txt", "call x.\nnext");
        ReplaceResultsCollection results = new RegexEngine<string>().PerformReplace("x.", new[] { source },
            new FindOptions(false, true, false, false, false, null), "y");
        // The match "x.", dot included, becomes "y". The line break after it is kept.
        Assert.Equal("call y\nnext", results.GetContentWithReplacement(source));
    }
}
