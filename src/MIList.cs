/*
 * Value type that pairs an integer mass with an intensity and compares the two field by field. The
 * hash XORs them, so mass 10 and intensity 3 give 10 ^ 3 = 9.
 */
using System;

namespace LibraryManager
{
	public struct MIList : IEquatable<MIList>
	{
		int m_Mass;
		int m_Intens;

		#region Properties

		public int Mass
		{
			get { return m_Mass; }
			set { m_Mass = value; }
		}

		public int Intens
		{
			get { return m_Intens; }
			set { m_Intens = value; }
		}

		#endregion

		public override int GetHashCode()
		{
			return m_Mass ^ m_Intens;
		}

		/// <summary>
		/// A null or an object that is not an MIList yields false before the unboxing cast.
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			if (!(obj is MIList))
			{
				return false;
			}
			return Equals((MIList)obj);
		}

		public Boolean Equals(MIList other)
		{
			if (this.m_Mass != other.m_Mass)
			{
				return false;
			}
			if (this.m_Intens != other.m_Intens)
			{
				return false;
			}
			return true;
		}

		public static Boolean operator ==(MIList point1, MIList point2)
		{
			return point1.Equals(point2);
		}
		public static Boolean operator !=(MIList point1, MIList point2)
		{
			return !point1.Equals(point2);
		}
	}

}
