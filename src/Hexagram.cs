using System;
using System.IO;
using System.Drawing;

namespace I_Ching
{
	/// <summary>
	/// Transform the data of the I-Ching book in a CLR-friendly manner
	/// </summary>
	class Hexagram
	{
		/// <summary>
		/// Six line codes, index 0 is the bottom line and 5 the top; each holds one of the four
		/// constants below.
		/// </summary>
		private uint [] aLine = new uint [6];
		private Resources resources = new Resources ();

		/// <summary>
		/// In these codes the value 2 marks yin and the value 1 marks a changing line, so
		/// InvertLine only toggles the yin part and keeps the changing part.
		/// </summary>
		private const uint Yang = 0;
		private const uint YangOld = 1;
		private const uint Yin = 2;
		private const uint YinOld = 3;

		private string strComment = "";

		private Image imageLineYang;
		private Image imageLineYangOld;
		private Image imageLineYin;
		private Image imageLineYinOld;
		private Image imageLordConstituent;
		private Image imageLordDominant;

		/// <summary>
		/// Indexed by the 6-bit code built in OldNumber and NewNumber, where the bottom line is the
		/// highest bit and a yang line is 1. Code 0 (all yin) gives 2 and code 63 (all yang) gives
		/// 1.
		/// </summary>
		private static uint [] aNumberTable =
		    {
				   2, 23,  8, 20, 16, 35, 45, 12,
				  15, 52, 39, 53, 62, 56, 31, 33,
				   7,  4, 29, 59, 40, 64, 47,  6,
				  46, 18, 48, 57, 32, 50, 28, 44,
				  24, 27,  3, 42, 51, 21, 17, 25,
				  36, 22, 63, 37, 55, 30, 49, 13,
				  19, 41, 60, 61, 54, 38, 58, 10,
				  11, 26,  5,  9, 34, 14, 43,  1
		    };


		/// <summary>
		/// Navigate the I-Ching table to translate the hexagram code into a hexagram number
		/// </summary>
		/// <param name="uIndex">hexagram code</param>
		/// <returns>Number of the hexagram</returns>
		private uint GetNumber ( uint uIndex )
		{
			// Only the low six bits are valid; a larger code would read past the 64-entry table.
			if ( uIndex > 63 )
			{
				throw new ApplicationException ( resources.GetString ( "ExceptHexIndex" ) );
			}

			return ( aNumberTable [ uIndex ] );
		}

		/// <summary>
		/// Turn a line upside-down (= change yin into yang)
		/// </summary>
		/// <param name="uLine">Line value from the yarrow stalk operations</param>
		/// <returns>Flipped line value</returns>
		private uint InvertLine ( uint uLine )
		{
			// A changing line stays changing after inversion, so NewNumber of the inverted figure
			// is also the inverse of the original NewNumber.
			switch ( uLine )
			{
				case Yang : return ( Yin );
				case YangOld : return ( YinOld );
				case Yin : return ( Yang );
				case YinOld : return ( YangOld );
				default : throw new ApplicationException ( resources.GetString ( "ExceptLineEntry" ) );
			}
		}

		/// <summary>
		/// Constructor - just initializes all the resource images
		/// </summary>
		public Hexagram ()
		{
			// Images are loaded once here and the same instances are returned by every getter
			// below.
			imageLineYang = resources.GetImage ( "LineYang" );
			imageLineYangOld = resources.GetImage ( "LineYangOld" );
			imageLineYin = resources.GetImage ( "LineYin" );
			imageLineYinOld = resources.GetImage ( "LineYinOld" );
			imageLordConstituent = resources.GetImage ( "LordConstituent" );
			imageLordDominant = resources.GetImage ( "LordDominant" );
		}

		/// <summary>
		/// Returns the line as an image
		/// </summary>
		/// <param name="uLineNum">Line number desired (0-5)</param>
		/// <returns>Image of the line desired (0 = bottom; 5 = top)</returns>
		public Image GetLineImage ( uint uLineNum )
		{
			if ( uLineNum >= 6 )
			{
				throw new ApplicationException ( resources.GetString ( "ExceptLineNum" ) );
			}

			switch ( aLine [ uLineNum ] )
			{
				case Yang : return ( imageLineYang );
				case YangOld : return ( imageLineYangOld );
				case Yin : return ( imageLineYin );
				case YinOld : return ( imageLineYinOld );
				default : throw new ApplicationException ( resources.GetString ( "ExceptLineEntry" ) );
			}
		}

		/// <summary>
		/// Same as GetLineImage, but assumes it is the old form and changes all lines into a non-changing line
		/// </summary>
		/// <param name="uLineNum">Line number desired (0-5)</param>
		/// <returns>Image of the line desired (0 = bottom; 5 = top)</returns>
		public Image GetLineImageOld ( uint uLineNum )
		{
			if ( uLineNum >= 6 )
			{
				throw new ApplicationException ( resources.GetString ( "ExceptLineNum" ) );
			}

			switch ( aLine [ uLineNum ] )
			{
				case Yang : return ( imageLineYang );
				case YangOld : return ( imageLineYang );
				case Yin : return ( imageLineYin );
				case YinOld : return ( imageLineYin );
				default : throw new ApplicationException ( resources.GetString ( "ExceptLineEntry" ) );
			}
		}

		/// <summary>
		/// Same as GetLineImage, but assumes it is the new form and changes all lines into a non-changing line
		/// </summary>
		/// <param name="uLineNum">Line number desired (0-5)</param>
		/// <returns>Image of the line desired (0 = bottom; 5 = top)</returns>
		public Image GetLineImageNew ( uint uLineNum )
		{
			if ( uLineNum >= 6 )
			{
				throw new ApplicationException ( resources.GetString ( "ExceptLineNum" ) );
			}

			switch ( aLine [ uLineNum ] )
			{
				case Yang : return ( imageLineYang );
				// A changing line is drawn as its opposite here, because this shows the figure
				// after the change.
				case YangOld : return ( imageLineYin );
				case Yin : return ( imageLineYin );
				case YinOld : return ( imageLineYang );
				default : throw new ApplicationException ( resources.GetString ( "ExceptLineEntry" ) );
			}
		}

		/// <summary>
		/// Returns an image that tells you if a line is a constituent or a dominant lord of the hexagram
		/// </summary>
		/// <param name="uLineNum">Line number desired (0-5)</param>
		/// <returns>Image of the lord kind, null if the line is no lord</returns>
		public Image GetLordImage ( uint uLineNum )
		{
			if ( uLineNum >= 6 )
			{
				throw new ApplicationException ( resources.GetString ( "ExceptLineNum" ) );
			}

			// The resource text for a line starts with '%' for a constituent lord or '*' for a
			// dominant lord. GetLine strips that marker.
			string strLord = resources.GetString ( "Line" + OldNumber + "_" + ( uLineNum + 1 ) );

			if ( strLord [ 0 ] == '%' )
			{
				return imageLordConstituent;
			}
			else if ( strLord [ 0 ] == '*' )
			{
				return imageLordDominant;
			}
			else return null;
		}

		/// <summary>
		/// Returns the ideogram of the hexagram in its old form
		/// </summary>
		public Image OldIdeogram
		{
			get
			{
				return ( resources.GetImage ( "Hex" + OldNumber ) );
			}
		}

		/// <summary>
		/// Returns the ideogram of the hexagram in its transformed form
		/// </summary>
		public Image NewIdeogram
		{
			get
			{
				return ( resources.GetImage ( "Hex" + NewNumber ) );
			}
		}

		/// <summary>
		/// Tells if a line is changing
		/// </summary>
		/// <param name="uLineNum">Line number desired (0-5)</param>
		/// <returns>True if line is changing, false otherwise</returns>
		public bool IsLineChanging ( uint uLineNum )
		{
			if ( uLineNum >= 6 )
			{
				throw new ApplicationException ( resources.GetString ( "ExceptLineNum" ) );
			}

			switch ( aLine [ uLineNum ] )
			{
				case Yang : return ( false );
				case YangOld : return ( true );
				case Yin : return ( false );
				case YinOld : return ( true );
				default : throw new ApplicationException ( resources.GetString ( "ExceptLineEntry" ) );
			}
		}

		/// <summary>
		/// Property indicating whether or not the Hexagram is a changing hexagram
		/// </summary>
		public bool Changing
		{
			get
			{
				// The numbers differ exactly when at least one line is changing, because each code
				// in the table maps to a different number.
				return OldNumber != NewNumber;
			}
		}

		/// <summary>
		/// Property indicating the number of the hexagram in its old form
		/// </summary>
		public uint OldNumber
		{
			get
			{
				uint uCode = 0;

				for ( uint i = 0; i < 6; i++ )
				{
					uint uBit;
					// The bottom line is shifted in first and ends as bit 5. Bottom yang only
					// gives binary 100000, which is 32.
					if ( ( aLine [ i ] == Yang ) || ( aLine [ i ] == YangOld ) )
					{
						uBit = 1;
					}
					else
					{
						uBit = 0;
					}

					uCode = ( uCode << 1 ) + uBit;
				}

				return ( GetNumber ( uCode ) );
			}
		}

		/// <summary>
		/// Property indicating the number of the hexagram in its new form
		/// </summary>
		public uint NewNumber
		{
			get
			{
				uint uCode = 0;

				for ( uint i = 0; i < 6; i++ )
				{
					uint uBit;
					// Changing lines count as already changed: an old yin becomes yang and an old
					// yang becomes yin.
					if ( ( aLine [ i ] == Yang ) || ( aLine [ i ] == YinOld ) )
					{
						uBit = 1;
					}
					else
					{
						uBit = 0;
					}

					uCode = ( uCode << 1 ) + uBit;
				}

				return ( GetNumber ( uCode ) );
			}
		}

		/// <summary>
		/// Property indicating the name of the hexagram in its old form
		/// </summary>
		public string OldName
		{
			get
			{
				return ( resources.GetString ( "Name" + OldNumber ) );
			}
		}

		/// <summary>
		/// Property indicating the name of the hexagram in its new form
		/// </summary>
		public string NewName
		{
			get
			{
				return ( resources.GetString ( "Name" + NewNumber ) );
			}
		}

		/// <summary>
		/// Property indicating the translated name of the hexagram in its old form
		/// </summary>
		public string OldTranslatedName
		{
			get
			{
				return ( resources.GetString ( "TranslatedName" + OldNumber ) );
			}
		}

		/// <summary>
		/// Property indicating the translated name of the hexagram in its new form
		/// </summary>
		public string NewTranslatedName
		{
			get
			{
				return ( resources.GetString ( "TranslatedName" + NewNumber ) );
			}
		}

		/// <summary>
		/// Property indicating the judgement of the hexagram in its old form
		/// </summary>
		public string OldJudgement
		{
			get
			{
				return ( resources.GetString ( "Judgement" + OldNumber ) );
			}
		}

		/// <summary>
		/// Property indicating the judgement of the hexagram in its new form
		/// </summary>
		public string NewJudgement
		{
			get
			{
				return ( resources.GetString ( "Judgement" + NewNumber ) );
			}
		}

		/// <summary>
		/// Property indicating the image of the hexagram in its old form
		/// </summary>
		public string OldImage
		{
			get
			{
				return ( resources.GetString ( "Image" + OldNumber ) );
			}
		}

		/// <summary>
		/// Property indicating the image of the hexagram in its new form
		/// </summary>
		public string NewImage
		{
			get
			{
				return ( resources.GetString ( "Image" + NewNumber ) );
			}
		}

		/// <summary>
		/// Property indicating the name of the upper trigram in its old form
		/// </summary>
		public string UpperTrigramNameOld
		{
			get
			{
				uint uCode = 0;

				// Lines 3 to 5 give a 3-bit code from 0 to 7, with line 3 as the high bit, the
				// same order the full code uses.
				for ( uint i = 3; i < 6; i++ )
				{
					uint uBit;
					if ( ( aLine [ i ] == Yang ) || ( aLine [ i ] == YangOld ) )
					{
						uBit = 1;
					}
					else
					{
						uBit = 0;
					}

					uCode = ( uCode << 1 ) + uBit;
				}

				return ( resources.GetString ( "Trigram" + uCode ) );
			}
		}

		/// <summary>
		///  Property indicating the name of the lower trigram in its old form
		/// </summary>
		public string LowerTrigramNameOld
		{
			get
			{
				uint uCode = 0;

				// Lines 0 to 2 give a 3-bit code from 0 to 7, with the bottom line as the high
				// bit.
				for ( uint i = 0; i < 3; i++ )
				{
					uint uBit;
					if ( ( aLine [ i ] == Yang ) || ( aLine [ i ] == YangOld ) )
					{
						uBit = 1;
					}
					else
					{
						uBit = 0;
					}

					uCode = ( uCode << 1 ) + uBit;
				}

				return ( resources.GetString ( "Trigram" + uCode ) );
			}
		}

		/// <summary>
		/// Property indicating the name of the upper trigram in its new form
		/// </summary>
		public string UpperTrigramNameNew
		{
			get
			{
				uint uCode = 0;

				for ( uint i = 3; i < 6; i++ )
				{
					uint uBit;
					if ( ( aLine [ i ] == Yang ) || ( aLine [ i ] == YinOld ) )
					{
						uBit = 1;
					}
					else
					{
						uBit = 0;
					}

					uCode = ( uCode << 1 ) + uBit;
				}

				return ( resources.GetString ( "Trigram" + uCode ) );
			}
		}

		/// <summary>
		///  Property indicating the name of the lower trigram in its new form
		/// </summary>
		public string LowerTrigramNameNew
		{
			get
			{
				uint uCode = 0;

				for ( uint i = 0; i < 3; i++ )
				{
					uint uBit;
					if ( ( aLine [ i ] == Yang ) || ( aLine [ i ] == YinOld ) )
					{
						uBit = 1;
					}
					else
					{
						uBit = 0;
					}

					uCode = ( uCode << 1 ) + uBit;
				}

				return ( resources.GetString ( "Trigram" + uCode ) );
			}
		}

		/// <summary>
		/// Returns the text description of a given line
		/// </summary>
		/// <param name="uLineNum">Line number desired (0-5)</param>
		/// <returns>Text description</returns>
		public string GetLine ( uint uLineNum )
		{
			if ( uLineNum >= 6 )
			{
				throw new ApplicationException ( resources.GetString ( "ExceptLineNum" ) );
			}

			string strLine = resources.GetString ( "Line" + OldNumber + "_" + ( uLineNum + 1 ) );

			// The lord marker is removed so that only the reading is returned.
			if ( ( strLine [ 0 ] == '%' ) || ( strLine [ 0 ] == '*' ) )
			{
				return ( strLine.Substring ( 1 ) );
			}
			else
			{
				return ( strLine );
			}
		}

		/// <summary>
		/// Certain hexagrams have a special line sometimes (only when they are in the old form)
		/// </summary>
		public string SpecialLine
		{
			get
			{
				// Number 1 only comes from code 63 and number 2 only from code 0, so this case
				// means all six lines are changing yang. The next case means all six are changing
				// yin.
				if ( ( OldNumber == 1 ) && ( NewNumber == 2 ) )
				{
					return ( resources.GetString ( "Line1_X" ) );
				}
				else if ( ( OldNumber == 2 ) && ( NewNumber == 1 ) )
				{
					return ( resources.GetString ( "Line2_X" ) );
				}
				else return null;
			}
		}

		/// <summary>
		/// Open an I-Ching file
		/// </summary>
		/// <param name="strFileName">Name of the file</param>
		public void Open ( string strFileName )
		{
			// The file holds the comment on its first non-empty line and the packed line value on
			// its second. Blank lines are skipped and anything after the second line is ignored.
			string strComment = "";
			short iHex = -1;

			using ( StreamReader srFile = new StreamReader ( strFileName ) )
			{
				string strLine;
				uint uNum = 0;

				while ( ( strLine = srFile.ReadLine () ) != null )
				{
					strLine = strLine.Trim ();

					if ( strLine != "" )
					{
						switch ( uNum++ )
						{
							case 0 : strComment = strLine; break;
							// Convert.ToInt16 throws if the text is not a number or does not fit
							// in a short.
							case 1 : iHex = Convert.ToInt16 ( strLine ); break;
						}

						// Stop once both values are read, so the rest of the file is never parsed.
						if ( uNum == 2 ) break;
					}
				}
			}

			// A missing second line leaves the value at -1, so a stored value of -1 is also
			// rejected as missing.
			if ( ( strComment == "" ) || ( iHex == -1 ) )
			{
				throw new ApplicationException ( resources.GetString ( "ExceptIChingFile" ) );
			}

			this.strComment = strComment;

			// Two bits per line with the bottom line in the lowest bits. For example, 2730 (binary
			// 101010101010) gives six plain yin lines. Bits above the twelfth are ignored.
			for ( uint i = 0; i < 6; i++ )
			{
				aLine [ i ] = (uint) ( iHex & 3 );
				iHex >>= 2;
			}
		}

		/// <summary>
		/// Save a hexagram as an I-Ching file
		/// </summary>
		/// <param name="strFileName">Name of the file</param>
		public void Save ( string strFileName )
		{
			// The stored comment is replaced by the file name without its extension, so Comment
			// changes after saving.
			strComment = Path.GetFileNameWithoutExtension ( strFileName );
			using ( StreamWriter sw = File.CreateText ( strFileName ) )
			{
				sw.WriteLine ( strComment );

				uint uVal = 0;
				for ( uint i = 0; i < 6; i++ )
				{
					// The top line is shifted in first so that aLine[0] ends in the lowest two
					// bits, which is the layout Open reads.
					uVal = ( uVal << 2 ) + aLine [ 5 - i ];
				}
				sw.WriteLine ( uVal );
			}
		}

		/// <summary>
		/// Returns the comment that is embedded in the I-Ching file
		/// </summary>
		public string Comment
		{
			get
			{
				return ( strComment );
			}
		}

		/// <summary>
		/// Flip the hexagram upside-down (convert top to bottom and vice-versa)
		/// </summary>
		public void Mirror ()
		{
			// Swap the pairs 0-5, 1-4 and 2-3. The changing state of each line moves with it.
			uint uTemp;

			uTemp = aLine [ 0 ];
			aLine [ 0 ] = aLine [ 5 ];
			aLine [ 5 ] = uTemp;

			uTemp = aLine [ 1 ];
			aLine [ 1 ] = aLine [ 4 ];
			aLine [ 4 ] = uTemp;

			uTemp = aLine [ 2 ];
			aLine [ 2 ] = aLine [ 3 ];
			aLine [ 3 ] = uTemp;
		}

		/// <summary>
		/// Change every line into its opposite (yin into yang and vice-versa)
		/// </summary>
		public void Invert ()
		{
			// Each line is replaced by its opposite. A code outside 0 to 3 throws partway through
			// and leaves the lines already inverted changed.
			aLine [ 0 ] = InvertLine ( aLine [ 0 ] );
			aLine [ 1 ] = InvertLine ( aLine [ 1 ] );
			aLine [ 2 ] = InvertLine ( aLine [ 2 ] );
			aLine [ 3 ] = InvertLine ( aLine [ 3 ] );
			aLine [ 4 ] = InvertLine ( aLine [ 4 ] );
			aLine [ 5 ] = InvertLine ( aLine [ 5 ] );
		}

		/// <summary>
		/// Turn a line into its next state (yang, old yang, yin, old yin, then yang again)
		/// </summary>
		/// <param name="uLineNum">Line number desired (0-5)</param>
		public void SpinLine ( uint uLineNum )
		{
			if ( uLineNum >= 6 )
			{
				throw new ApplicationException ( resources.GetString ( "ExceptLineNum" ) );
			}

			aLine [ uLineNum ] = ( aLine [ uLineNum ] + 1 ) % 4;
		}
	}
}
