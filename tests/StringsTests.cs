using System.Collections.Generic;
using Xunit;

namespace I_Ching.Tests
{
	public class StringsTests
	{
		[Fact]
		public void EveryHexagramFillsEveryTemplate()
		{
			// Each of the 64 figures, still and with all lines moving, goes through UpdateForm:
			// every text of the hexagram, its lines, trigrams and rulers, in every template
			HashSet<uint> seen = new HashSet<uint>();
			using (FormMain form = Ui.Start())
			{
				Hexagram hexagram = Ui.Get<Hexagram>(form, "hexagram");
				for (int code = 0; code < 64; code++)
				{
					int[] lines = new int[6];
					for (int i = 0; i < 6; i++)
						lines[i] = (code >> i & 1) == 1 ? 0 : 2;
					hexagram.Open(HexagramTests.Write("still", lines));
					Ui.Call(form, "UpdateForm");
					seen.Add(hexagram.OldNumber);

					for (int i = 0; i < 6; i++)
						lines[i] |= 1;
					hexagram.Open(HexagramTests.Write("moving", lines));
					Ui.Call(form, "UpdateForm");
					Assert.NotEqual("", Ui.Get<System.Windows.Forms.RichTextBox>(form, "richTextBoxLines").Text);
				}
			}
			Assert.Equal(64, seen.Count);
		}
	}
}
