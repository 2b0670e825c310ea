/*
 * Mutable value type that carries the settings for one conversion run: a direction, an entry
 * range, replicate and action codes, three file names and a title. Equality compares every field,
 * while the hash mixes only the two entry bounds, so any two equal instances also hash alike.
 */
using System;

namespace LibraryManager
{
    public struct ConvertParameters : IEquatable<ConvertParameters>
    {
		#region Member Variables

		ConvertMethods.Direction m_direction;
		int m_first_entry;
		int m_last_entry;
		Int16 m_replicates;
		Int16 m_action_mode;
		Int16 m_install_action;
		string m_replicate_file;
		string m_source_file;
		string m_target_file;
		string m_title;

		 #endregion
		#region Properties

		public LibraryManager.ConvertMethods.Direction Direction 
		{
			get { return m_direction; }
			set { m_direction = value; }
		}

		public int FirstEntry 
		{
			get { return m_first_entry; }
			set { m_first_entry = value; }
		}

		public int LastEntry 
		{
			get { return m_last_entry; }
			set { m_last_entry = value; }
		}

		public Int16 Replicates 
		{
			get { return m_replicates; }
			set { m_replicates = value; }
		}

		public Int16 ActionMode 
		{
			get { return m_action_mode; }
			set { m_action_mode = value; }
		}

		public Int16 InstallAction 
		{
			get { return m_install_action; }
			set { m_install_action = value; }
		}

		public string ReplicateFile 
		{
			get { return m_replicate_file; }
			set { m_replicate_file = value; }
		}

		public string SourceFile 
		{
			get { return m_source_file; }
			set { m_source_file = value; }
		}
			
		public string TargetFile 
		{
			get { return m_target_file; }
			set { m_target_file = value; }
		}
			
		public string Title 
		{
			get { return m_title; }
			set { m_title = value; }
		}
			
		#endregion
     
        /// <summary>
        /// A null or any object of another type gives false; otherwise the boxed value is unboxed
        /// and checked field by field by the typed overload.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            if (!(obj is ConvertParameters))
            {
                return false;
            }

            return Equals((ConvertParameters)obj);
        }

        /// <summary>
        /// Uses the XOR of the entry bounds. For example, FirstEntry 3 and LastEntry 5 give 3 ^ 5 =
        /// 6, and any range whose bounds match, such as 4 to 4, hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return ( m_first_entry ^ m_last_entry );
        }

        /// <summary>
        /// Returns false at the first field that differs. The strings compare by content through
        /// the string operator, and two null names count as equal.
        /// </summary>
        public Boolean Equals(ConvertParameters other)
        {
            if ( this.m_action_mode != other.m_action_mode )
            {
                return false;
            }

            if ( this.m_direction != other.m_direction )
            {
                return false;
            }
 
            if ( this.m_first_entry != other.m_first_entry )
            {
                return false;
            }

            if ( this.m_install_action != other.m_install_action )
            {
                return false;
            }
			
			if ( this.m_last_entry != other.m_last_entry )
			{
				return false;
			}

			if ( this.m_replicate_file != other.m_replicate_file )
			{
				return false;
			}

			if ( this.m_replicates != other.m_replicates )
			{
				return false;
			}
			
			if ( this.m_source_file != other.m_source_file )
			{
				return false;
			}
			
			if ( this.m_target_file != other.m_target_file )
			{
				return false;
			}
			
			if ( this.m_title != other.m_title )
			{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Both operators defer to the typed Equals, so they agree with it on every field.
		/// </summary>
		public static Boolean operator == (ConvertParameters point1, ConvertParameters point2)
		{
			return point1.Equals( point2 );
		}


		public static Boolean operator != (ConvertParameters point1, ConvertParameters point2)
		{
			return !point1.Equals( point2 );
		}
	}
}
