/*
 * Holds what the recognition engine reports for one document: its name, a second original name,
 * seven field readings and one integer per detector kind. EngineResult creates its FieldsList and
 * DetectorsList up front, so a new result can be indexed at once without null checks. Both lists
 * are addressed by enum values rather than by plain ints, and each enum's numeric value is the
 * array slot it reads.
 */
using DalriDor.Types;

namespace DalriDor
{
	public class EngineResult
	{
		public EngineResult()
		{
		}

		/// <summary>
		/// Created eagerly so Fields and Detectors are never null on a new instance; the setters
		/// can still replace either list, including with null.
		/// </summary>
		private FieldsList m_fields = new FieldsList();
		private DetectorsList m_detectors = new DetectorsList();

		private string m_docName;
		private string m_origName;

		public string OrigName
		{
			get
			{
				return m_origName;
			}

			set
			{
				m_origName = value;
			}
		}

		public string DocName
		{
			get
			{
				return m_docName;
			}

			set
			{
				m_docName = value;
			}
		}

		public FieldsList Fields
		{
			get
			{
				return m_fields;
			}

			set
			{
				m_fields = value;
			}
		}

		public DetectorsList Detectors
		{
			get
			{
				return m_detectors;
			}

			set
			{
				m_detectors = value;
			}
		}
	}

	public enum DetectorType
	{
		TOO_DARK    = 0,
		TOO_BRIGHT  = 1,
		PIGGY_BACK  = 2,
		MIN_SIZE    = 3,
		MAX_SIZE    = 4,
		SKEW        = 5,
		LONG_STREAKS   = 6,
		UPSIDE_DOWN    = 7,
		DOGS_EAR       = 8,
		TORN_EDGES     = 9,
		FRAMING_ERROR  = 10,
		EXCESSIVE_SPOT = 11,
		FRONT_REAR     = 12,
		CARBON_STRIP = 13,
		MIN_COMPRESSED_SIZE = 14,
		MAX_COMPRESSED_SIZE = 15,
	}

	public class DetectorsList
	{
		private int[] m_detectors = new int[18];
		/// <summary>
		/// GetHashCode on an int-backed enum returns its underlying value, so DetectorType.SKEW (5)
		/// reads and writes slot 5; the enum's values 0 to 15 all fit the 18-slot array, and every
		/// slot starts at zero.
		/// </summary>
		public int this[DetectorType type]
		{
			get
			{
				return m_detectors[type.GetHashCode()];
			}

			set
			{
				m_detectors[type.GetHashCode()] = value;
			}
		}

		public DetectorsList()
		{

		}
	}

	public enum FieldType
	{
		CAR  = 0,
		LAR  = 1,
		MICR = 2,
		PAYEE = 3,
		PAYER = 4,
		SERIAL = 5,
		DATE = 6,
	}

	public class FieldsList
	{
		/// <summary>
		/// One slot per FieldType value 0 to 6; the constructor fills every slot, so the indexer,
		/// which has no setter, never yields null, and callers change a field by mutating the
		/// returned object.
		/// </summary>
		private Field[] m_fields = new Field[7];
		public FieldsList()
		{
			for(int i = 0; i < m_fields.Length; i ++)
			{
				m_fields[i] = new Field();
			}
		}

		public Field this[FieldType type]
		{
			get
			{
				return m_fields[type.GetHashCode()];
			}
		}
	}

	public class Field
	{
		/// <summary>
		/// Value starts as an empty string rather than null; score, grade and both coordinate pairs
		/// start at zero.
		/// </summary>
		private string m_value = "";
		private int m_score;
		private int m_grade;
		private int m_x1;
		private int m_y1;
		private int m_x2;
		private int m_y2;

		public string Value
		{
			get
			{
				return m_value;
			}

			set
			{
				m_value = value;
			}
		}

		public int Grade
		{
			get
			{
				return m_grade;
			}

			set
			{
				m_grade = value;
			}
		}

		public int Score
		{
			get
			{
				return m_score;
			}

			set
			{
				m_score = value;
			}
		}

		public int Y2
		{
			get
			{
				return m_y2;
			}

			set
			{
				m_y2 = value;
			}
		}

		public int X2
		{
			get
			{
				return m_x2;
			}

			set
			{
				m_x2 = value;
			}
		}

		public int Y1
		{
			get
			{
				return m_y1;
			}

			set
			{
				m_y1 = value;
			}
		}

		public int X1
		{
			get
			{
				return m_x1;
			}

			set
			{
				m_x1 = value;
			}
		}

		public Field()
		{

		}
	}
}
