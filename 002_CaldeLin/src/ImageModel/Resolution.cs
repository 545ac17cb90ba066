/*
 * Stores horizontal and vertical resolution in one unit (inch, centimeter or meter) as counts per
 * unit, such as dots per inch. ConvertResolution is the single converter behind the rest. SetUnit
 * rewrites both stored values into a new unit. GetXInUnit and GetYInUnit convert on read without
 * changing state, while SetX and SetY convert incoming values into the stored unit. Both values
 * start at 0, and the default unit is inch.
 */
namespace ImageModel 
{
	using System;

	using CaldeLin.Imaging.Basic.Codec.Inner.Core;

	internal class Resolution
	{
		#region Variables
		private CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit _unit;
		private float _xResolution;
		private float _yResolution;
		#endregion

		#region Constructors
		internal Resolution()
		{
			_unit = CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.Inch;
			_xResolution = 0;
			_yResolution = 0;
		}

		internal Resolution(CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit unit)
		{
			_unit = unit;
			_xResolution = 0;
			_yResolution = 0;
		}

		internal Resolution(float xResolution, float yResolution)
		{
			_unit = CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.Inch;
			_xResolution = xResolution;
			_yResolution = yResolution;
		}

		internal Resolution(CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit unit, float xResolution, float yResolution)
		{
			_unit = unit;
			_xResolution = xResolution;
			_yResolution = yResolution;
		}
		#endregion

		#region Static method
		//from [per inch] to [per cm]
		internal static float CentimetersToInches(float Inch)
		{
			// Divides by 2.54, turning a per-inch count into a per-centimeter count. Example: 300
			// per inch becomes about 118.11 per centimeter.
			return Inch / 2.54F;
		}

		//from [per cm] to [per inch]
		internal static float InchesToCentimeters(float Cm)
		{
			// Multiplies by 2.54, turning a per-centimeter count into a per-inch count. Example:
			// 118.11 becomes about 300.
			return Cm * 2.54F;
		}

		//from [per inch] to [per meter]
		internal static float MetersToInches(float Inch)
		{
			// Turns a per-inch count into a per-meter count. Example: 300 becomes 11811.
			return Inch * 39.37F;
		}

		//from [per meter] to [per inch]
		internal static float InchesToMeters(float Meter)
		{
			// Turns a per-meter count into a per-inch count. Example: 11811 becomes about 300.
			return Meter * 0.0254F;
		}

		//convert resolution
		internal static float ConvertResolution(float res, CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit fromUnit, CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit toUnit)
		{
			//same unit
			if (fromUnit == toUnit)
				return res;

			//make conversion
			switch (fromUnit)
			{
				case CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.Inch:
					// The helpers are chosen by what they compute, not by their names. From inch,
					// CM divides by 2.54 and Meter multiplies by 39.37.
					switch (toUnit)
					{
						case CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.CM:
							return CentimetersToInches(res);
						case CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.Meter:
							return MetersToInches(res);
					}
					// Any unit pair not listed here breaks out to the ArgumentException below,
					// which also covers units other than inch, CM and meter.
					break;
				case CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.CM:
					switch (toUnit)
					{
						case CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.Inch:
								return InchesToCentimeters(res);
						case CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.Meter:
								// A meter holds 100 centimeters, so a per-centimeter count grows
								// 100 times as a per-meter count.
								return res*100;
					}
					break;
				case CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.Meter:
					switch (toUnit)
					{
						case CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.Inch:
							return InchesToMeters(res);
						case CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit.CM:
							// A per-meter count shrinks 100 times as a per-centimeter count.
							return res/100;
					}
					break;
			}

			//invalid unit
			throw new ArgumentException("Invalid Resolution Unit");
		}
		#endregion
		
		#region Methods
		//change the unit of resolution
		internal void SetUnit(CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit toUnit)
		{
			// Both values are converted before the unit changes, because ConvertResolution needs
			// the old unit as its source.
			if (_unit == toUnit)
				return;
			_xResolution = ConvertResolution(_xResolution, _unit, toUnit);
			_yResolution = ConvertResolution(_yResolution, _unit, toUnit);
			_unit = toUnit;
		}

		//Get the value of X resolution with the specified unit
		internal float GetXInUnit(CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit unit)
		{
			// Example: 300 stored per inch, asked for in CM, returns about 118.11; the stored
			// value stays 300.
			return ConvertResolution(_xResolution, _unit, unit);
		}

		//Set the value of X resolution with the specified unit
		internal void SetX(float res, CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit unit)
		{
			// The given value is taken as being in the given unit. Example: with inch stored,
			// SetX(118.11, CM) stores about 300.
			_xResolution = ConvertResolution(res, unit, _unit);
		}

		//Get the value of Y resolution with the specified unit
		internal float GetYInUnit(CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit unit)
		{
			return ConvertResolution(_yResolution, _unit, unit);
		}

		//Set the value of Y resolution with the specified unit
		internal void SetY(float res, CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit unit)
		{
			_yResolution = ConvertResolution(res, unit, _unit);
		}

		internal Resolution Duplicate()
		{
			Resolution r = new Resolution();
			r._unit = _unit;
			r._xResolution = _xResolution;
			r._yResolution = _yResolution;
			return r;
		}
		#endregion

		#region Properities
		/// <summary>
		/// Setting Unit directly relabels the values without converting them; SetUnit converts
		/// them.
		/// </summary>
		internal CaldeLin.Imaging.Basic.Codec.Inner.Core.ResolutionUnit Unit { get { return _unit; } set { _unit = value; } }
		internal float X{ get { return _xResolution; } set { _xResolution = value; } }
		internal float Y{ get { return _yResolution; } set { _yResolution = value; } }
		#endregion
	}
}
