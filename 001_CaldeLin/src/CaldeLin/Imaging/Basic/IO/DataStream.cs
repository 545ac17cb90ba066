using System;
namespace CaldeLin.Imaging.Basic.IO
{
	/// <summary>
	/// Provides the basic functionality for reading from/writing to data streams.
	/// </summary>
	public  class  DataStream
	{
        /// <summary>
        /// Defaults to ReadNextUInt, which throws, so a working reader must be assigned through
        /// GetNextUInt before use.
        /// </summary>
        private GetNextUInt nextUIntReader=null;

		public DataStream()
		{
            nextUIntReader=new GetNextUInt(ReadNextUInt);
		}

        internal uint ReadNextUInt(DataStream stream,int count)
		{
			// Stands in as the default delegate target, and always throws.
			throw new System.Exception("Abstract Method: need to be implemented");
		}

        /// <summary>
        /// Holds the method to be used for reading a uint value from a stream.
        /// </summary>
        public GetNextUInt GetNextUInt 
        {
            get
            {
                return nextUIntReader;
            }
            set
            {
                 nextUIntReader= value;
            }
        }
	}
}
