/*
 * Represents a length as a value plus a unit and converts between units by going through inches:
 * the value is first turned into inches, then scaled into the target unit. Pixel conversions use a
 * caller-supplied resolution in pixels per inch, and ToPixel without an argument and Equals use
 * 96. Every conversion returns a new RELength and leaves this one unchanged.
 */
using System;

namespace CaldeLin.Imaging.Basic.Core
{
    /// <summary>
    /// ConvertToSpecifiedUnits
    /// </summary>
    public class RELength
    {
        /// <summary>
        /// Units per inch used by both conversion steps; PX has no constant because it depends on
        /// the resolution argument.
        /// </summary>
        private const double CM_PER_INCH = 2.54;
        private const double MM_PER_INCH = 25.4;
        private const float PT_PER_INCH = 72f;
        private const float PC_PER_INCH = 6f;
        private const float DefaultResolution = 96f;

        Units m_type;
        float m_val;

        /// <summary>
        /// construct RELength
        /// </summary>
        /// <param name="value"></param>
        public RELength(float value)
        {
            m_val = value;
            m_type = Units.PX;
        }

        /// <summary>
        /// construct RELength
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        public RELength(float value, Units unit)
        {
            m_val = value;
            m_type = unit;
        }

        /// <summary>
        /// convert to the specified unit
        /// </summary>
        /// <param name="unitType"></param>
        /// <param name="resolution"></param>
        /// <returns></returns>
        public RELength ConvertToSpecifiedUnits(Units unitType, float resolution)
        {
            // Checked before anything else, so zero or a negative value throws even for a
            // same-unit or NUMBER conversion; PX conversions divide by it.
            if (resolution <= 0)
            {
                throw new Exception("Parameter not valid : resolution cannot be negative .");
            }
            // Same unit: a copy with the same value.
            if (m_type == unitType)
            {
                return new RELength(m_val, m_type);
            }
            // An Ang length is returned unchanged whatever the target unit, so ToPixel yields the
            // raw value.
            if (m_type == Units.Ang)
            {
                return new RELength(m_val, Units.Ang);
            }
            // NUMBER is relabeled as PX without scaling, even when a different unit was asked for.
            if (m_type == Units.NUMBER)
            {
                return new RELength(m_val, Units.PX);//Change NUMBER to PX
            }
            double dbVal = 0;
            float fResult = 0;
            // Step one, to inches; e.g. 5.08 CM gives about 2 and 12 PT gives 0.1667. A source
            // unit not listed leaves 0.
            switch (m_type)
            {
                case Units.CM:
                    dbVal = m_val / CM_PER_INCH;
                    break;
                case Units.MM:
                    dbVal = m_val / MM_PER_INCH;
                    break;
                case Units.IN:
                    dbVal = m_val;
                    break;
                case Units.PT:
                    dbVal = m_val / PT_PER_INCH;
                    break;
                case Units.PX:
                    dbVal = m_val / resolution;
                    break;
                case Units.PC:
                    dbVal = m_val / PC_PER_INCH;
                    break;
            }

            // Step two, from inches; e.g. 0.1667 inch at resolution 96 gives 16 PX, and 2 inches
            // gives 144 PT. A target unit not listed yields 0.
            switch (unitType)
            {
                case Units.CM:
                    fResult = (float)(dbVal * CM_PER_INCH);
                    break;
                case Units.MM:
                    fResult = (float)(dbVal * MM_PER_INCH);
                    break;
                case Units.IN:
                    fResult = (float)dbVal;
                    break;
                case Units.PT:
                    fResult = (float)(dbVal * PT_PER_INCH);
                    break;
                case Units.PX:
                    fResult = (float)(dbVal * resolution);
                    break;
                case Units.PC:
                    fResult = (float)(dbVal * PC_PER_INCH);
                    break;
            }

            return new RELength(fResult, unitType);
        }

        /// <summary>
        /// Convert to pixel
        /// </summary>
        /// <returns></returns>
        public float ToPixel()
        {
            return this.ConvertToSpecifiedUnits(Units.PX, DefaultResolution).Value;
        }
        /// <summary>
        /// Override Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is RELength)
            {
                RELength rhs = (RELength)obj;
                // Exact float comparison after converting both sides to pixels at 96, so 1 IN
                // equals 96 PX and 72 PT.
                if (rhs.ToPixel() == this.ToPixel())
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Convert to pixel
        /// </summary>
        /// <returns></returns>
        public float ToPixel(float resolution)
        {
            return this.ConvertToSpecifiedUnits(Units.PX, resolution).Value;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public RELength Clone()
        {
            RELength cloned = new RELength(Value, Unit);
            return cloned;
        }

        /// <summary>
        /// Unit
        /// </summary>
        public Units Unit
        {
            get
            {
                return m_type;
            }

            // Changes the label only; the stored value is not converted.
            set
            {
                m_type = value;
            }
        }

        /// <summary>
        /// Value
        /// </summary>
        public float Value
        {
            get
            {
                return m_val;
            }

            set
            {
                m_val = value;
            }
        }



    }


}
