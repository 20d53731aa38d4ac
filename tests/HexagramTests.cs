/*
 * Tests for Hexagram that build each figure from a hand-written file and check the numbers, moving
 * lines and texts it derives. Write packs six line codes into one integer and writes it, under a
 * comment, into a uniquely named temp file with the extension the tests use. Open passes that file
 * to a fresh Hexagram. The tests then mutate the figure with SpinLine, Mirror, Invert and Save,
 * and compare the results with known hexagram numbers and with strings from Resources.
 */
using System;
using System.IO;
using Xunit;

namespace I_Ching.Tests
{
	public class HexagramTests
	{
		// Line codes packed two bits each, bottom line lowest: 0 yang, 1 old yang, 2 yin, 3 old yin
		internal static string Write(string comment, params int[] lines)
		{
			int value = 0;
			// Looping from the top line down leaves lines[0] in the lowest two bits; for
			// 0,2,2,2,2,2 the value climbs 2, 10, 42, 170, 682 and ends at 2728.
			for (int i = 5; i >= 0; i--)
				value = (value << 2) + lines[i];
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".I-Ching");
			// Layout: a blank line, the comment, a blank line, the packed number, then a trailing
			// line that the tests label as ignored.
			File.WriteAllText(path, "\r\n" + comment + "\r\n\r\n" + value + "\r\nignored\r\n");
			return path;
		}

		internal static Hexagram Open(params int[] lines)
		{
			Hexagram hexagram = new Hexagram();
			hexagram.Open(Write("figure", lines));
			return hexagram;
		}

		[Fact]
		public void FileFormat()
		{
			// Hand-written: comment on the first non-empty line, lines packed below it
			Hexagram hexagram = new Hexagram();
			hexagram.Open(Write("Question one", 0, 2, 2, 2, 2, 2));
			Assert.Equal("Question one", hexagram.Comment);
			Assert.Equal(24u, hexagram.OldNumber);
			Assert.False(hexagram.IsLineChanging(0));

			// Save writes the same figure back, and the comment becomes the file name
			hexagram.SpinLine(2);
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".I-Ching");
			hexagram.Save(path);
			// Save replaces the comment with the saved file's name minus its extension, so the
			// reopened comment is checked against that name.
			Assert.Equal(Path.GetFileNameWithoutExtension(path), hexagram.Comment);
			Hexagram reopened = new Hexagram();
			reopened.Open(path);
			Assert.Equal(hexagram.OldNumber, reopened.OldNumber);
			Assert.Equal(hexagram.NewNumber, reopened.NewNumber);
			Assert.True(reopened.IsLineChanging(2));
			Assert.Equal(hexagram.Comment, reopened.Comment);

			// A file without a number line, or an empty one, is rejected
			string message = new Resources().GetString("ExceptIChingFile");
			// Both a blank-only file and a comment with no number line must throw the same
			// resource message.
			string bad = Path.GetTempFileName();
			File.WriteAllText(bad, "\r\n");
			Assert.Equal(message, Assert.Throws<ApplicationException>(() => new Hexagram().Open(bad)).Message);
			File.WriteAllText(bad, "only a comment\r\n\r\n");
			Assert.Equal(message, Assert.Throws<ApplicationException>(() => new Hexagram().Open(bad)).Message);
		}

		[Fact]
		public void MovingLinesGiveTheNewHexagram()
		{
			// Heaven over thunder (25) with old yang at the bottom and on top
			Hexagram hexagram = Open(1, 2, 2, 0, 0, 1);
			Assert.Equal(25u, hexagram.OldNumber);
			// Heaven becomes lake above, thunder becomes earth below: 45
			Assert.Equal(45u, hexagram.NewNumber);
			Assert.True(hexagram.Changing);
			Assert.True(hexagram.IsLineChanging(5));
			Assert.False(hexagram.IsLineChanging(4));
			// With no old lines the figure has nothing to change into.
			Assert.False(Open(0, 2, 2, 0, 0, 0).Changing);
		}

		[Fact]
		public void SpinLineTurnsOneLineThroughItsFourStates()
		{
			Hexagram hexagram = new Hexagram();
			// A new figure reads as hexagram 1; four spins of one line pass through all four codes
			// and return to 1/1.
			hexagram.SpinLine(0);
			Assert.Equal(new uint[] {1, 44}, new[] {hexagram.OldNumber, hexagram.NewNumber});
			hexagram.SpinLine(0);
			Assert.Equal(new uint[] {44, 44}, new[] {hexagram.OldNumber, hexagram.NewNumber});
			hexagram.SpinLine(0);
			Assert.Equal(new uint[] {44, 1}, new[] {hexagram.OldNumber, hexagram.NewNumber});
			hexagram.SpinLine(0);
			Assert.Equal(new uint[] {1, 1}, new[] {hexagram.OldNumber, hexagram.NewNumber});

			string message = new Resources().GetString("ExceptLineNum");
			// Line indexes run 0 to 5, so 6 throws.
			Assert.Equal(message, Assert.Throws<ApplicationException>(() => hexagram.SpinLine(6)).Message);
		}

		[Fact]
		public void MirrorTurnsTheFigureUpsideDown()
		{
			// Thunder below earth (24) becomes earth below mountain (23); the moving line moves with it
			Hexagram hexagram = Open(1, 2, 2, 2, 2, 2);
			hexagram.Mirror();
			Assert.Equal(23u, hexagram.OldNumber);
			// The moving bottom line ends up as the top line.
			Assert.True(hexagram.IsLineChanging(5));
			Assert.False(hexagram.IsLineChanging(0));
		}

		[Fact]
		public void InvertChangesEveryLineAndKeepsItMoving()
		{
			Hexagram hexagram = Open(1, 2, 2, 2, 2, 2);
			hexagram.Invert();
			// Each line flips between yang and yin but stays old, so 24 becomes 44 and still
			// changes into 1.
			Assert.Equal(44u, hexagram.OldNumber);
			Assert.Equal(1u, hexagram.NewNumber);
		}

		[Fact]
		public void TrigramsTakeTheLowestLineAsTheHighBit()
		{
			// Thunder below (bottom line yang), mountain above (top line yang): 27
			Resources res = new Resources();
			Hexagram hexagram = Open(0, 2, 2, 2, 2, 1);
			Assert.Equal(res.GetString("Trigram4"), hexagram.LowerTrigramNameOld);
			Assert.Equal(res.GetString("Trigram1"), hexagram.UpperTrigramNameOld);
			// The old yang on top changes the upper trigram, while the lower one has no moving
			// lines and stays the same.
			Assert.Equal(res.GetString("Trigram0"), hexagram.UpperTrigramNameNew);
			Assert.Equal(res.GetString("Trigram4"), hexagram.LowerTrigramNameNew);
		}

		[Fact]
		public void LordMarksShowAsImagesAndAreDroppedFromTheText()
		{
			Resources res = new Resources();
			Hexagram hexagram = new Hexagram();
			Assert.StartsWith("*", res.GetString("Line1_5"));
			// A leading asterisk marks a lord line: GetLine drops it and GetLordImage returns an
			// image only for that line.
			Assert.Equal(res.GetString("Line1_5").Substring(1), hexagram.GetLine(4));
			Assert.NotNull(hexagram.GetLordImage(4));
			Assert.Null(hexagram.GetLordImage(0));
			Assert.Equal(res.GetString("Line1_1"), hexagram.GetLine(0));
		}

		[Fact]
		public void SpecialLineOnlyWhenAllSixLinesOfOneOrTwoMove()
		{
			Resources res = new Resources();
			Assert.Equal(res.GetString("Line1_X"), Open(1, 1, 1, 1, 1, 1).SpecialLine);
			Assert.Equal(res.GetString("Line2_X"), Open(3, 3, 3, 3, 3, 3).SpecialLine);
			// One still line among five old yang lines is enough to leave no special line.
			Assert.Null(Open(1, 1, 1, 1, 1, 0).SpecialLine);
			Assert.Null(Open(0, 0, 0, 0, 0, 0).SpecialLine);
		}
	}
}
