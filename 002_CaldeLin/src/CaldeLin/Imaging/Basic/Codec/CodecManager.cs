using System;
using System.Collections.Generic;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// Codec Manager
	/// </summary>
	public class CodecManager
	{
        #region Private Fields
		private Dictionary<String, BaseDecoder> _decoders;
		private Dictionary<String, BaseEncoder> _encoders;
		private List<String> _enabledDecoders = null;
		private List<String> _enabledEncoders = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Codec Manager (With Basic Codec)
        /// </summary>
        public CodecManager()
		{
			_decoders = new Dictionary<String, BaseDecoder>();
			_encoders = new Dictionary<String, BaseEncoder>();
			// Built-in codecs are registered before the enabled lists are created, and neither
			// list gets them. Every codec, built-in or added, starts disabled until EnableCodec is
			// called.
			Initialize(this);
			_enabledDecoders = new List<String>();
			_enabledEncoders = new List<String>();
		}
        /// <summary>
        /// Codec Manager
        /// </summary>
        /// <param name="codecs">Codec List</param>
        public CodecManager(List<BaseCodec> codecs) : this()
		{
			// Runs after the default constructor, so built-ins come first. A codec with the same
			// name as a built-in is silently ignored.
			foreach (BaseCodec codec in codecs) { AddCodec(codec); }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Get All Decoders
		/// </summary>
		/// <returns>Decoder List</returns>
		public List<BaseDecoder> GetAllDecoders()
		{
			List<BaseDecoder> list = new List<BaseDecoder>();
			list.AddRange(_decoders.Values);
			return list;
		}
		/// <summary>
		/// Get All Encoders
		/// </summary>
		/// <returns>Encoder List</returns>
		public List<BaseEncoder> GetAllEncoders()
		{
			List<BaseEncoder> list = new List<BaseEncoder>();
			list.AddRange(_encoders.Values);
			return list;
		}
		/// <summary>
		/// Whether the Codec By Specified Name Exists.
		/// </summary>
		/// <param name="name">Codec Name</param>
		/// <returns>True: Exists. False: Not Exist.</returns>
		public bool IsCodecExist(String name)
		{
			// Decoders and encoders have separate name spaces. A name counts as present if either
			// table has it.
			if (_decoders.ContainsKey(name)) { return true; }
			if (_encoders.ContainsKey(name)) { return true; }
			return false;
		}
        /// <summary>
        /// Whether the Codec By Specified Name Exists and Enabled.
        /// </summary>
        /// <param name="name">Codec Name</param>
        /// <returns>True: Exists and enabled. False: Not Exist or disabled.</returns>
        public bool IsCodecEnabled(String name)
        {
            // When a name exists as both decoder and encoder, only the decoder's state is checked.
            if (_decoders.ContainsKey(name)) { return _enabledDecoders.Contains(name); }
            if (_encoders.ContainsKey(name)) { return _enabledEncoders.Contains(name); }
            return false;
        }
        /// <summary>
        /// Enable The Codec With Specified Name.
        /// </summary>
        /// <param name="name">Codec Name</param>
        public void EnableCodec(String name)
        {
            // If a name is registered as both a decoder and an encoder, only the decoder is
            // toggled, here and in DisableCodec. Unknown names are ignored.
            if (_decoders.ContainsKey(name))
            {
                if (!_enabledDecoders.Contains(name))
                {
                    _enabledDecoders.Add(name);
                }
            }
            else if(_encoders.ContainsKey(name))
            {
                if (!_enabledEncoders.Contains(name))
                {
                    _enabledEncoders.Add(name);
                }
            }
        }
        /// <summary>
        /// Disable The Codec With Specified Name.
        /// </summary>
        /// <param name="name">Codec Name</param>
        public void DisableCodec(String name)
        {
            if (_decoders.ContainsKey(name))
            {
                if (_enabledDecoders.Contains(name))
                {
                    _enabledDecoders.Remove(name);
                }
            }
            else if (_encoders.ContainsKey(name))
            {
                if (_enabledEncoders.Contains(name))
                {
                    _enabledEncoders.Remove(name);
                }
            }
        }
        /// <summary>
		/// Add Codec
		/// </summary>
		/// <param name="aCodec">Codec Instance</param>
		public void AddCodec(BaseCodec aCodec)
		{
			// Codecs that are neither decoders nor encoders are dropped silently. A duplicate name
			// keeps the first instance.
			if (aCodec is BaseDecoder)
			{
				if (_decoders.ContainsKey(aCodec.GetName())) { return; }
				_decoders.Add(aCodec.GetName(), (BaseDecoder)aCodec);
			}
			else if (aCodec is BaseEncoder)
			{
				if (_encoders.ContainsKey(aCodec.GetName())) { return; }
				_encoders.Add(aCodec.GetName(), (BaseEncoder)aCodec);
			}
		}
		#endregion

		private static void Initialize(CodecManager cm)
		{
			cm.AddCodec(new BMPDecoder());
			cm.AddCodec(new GIFDecoder());
			cm.AddCodec(new JPGDecoder());
			cm.AddCodec(new PNGDecoder());
			cm.AddCodec(new BMPEncoder());
			cm.AddCodec(new GIFEncoder());
			cm.AddCodec(new JPGEncoder());
			cm.AddCodec(new PNGEncoder());
		}
	}
}
