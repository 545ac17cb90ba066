/*
 * Holds a width and height with their unit of measure, defaulting to 1 by 1 in PIXEL; setting Type
 * relabels the size without converting the numbers.
 */
using System;

namespace CaldeLin.Imaging.Basic
{
   public class UnitSize
    {
        private UnitOfMeasure _UnitType;
        private float _Width;
        private float _Height;

       public UnitSize()
       {
           _UnitType = UnitOfMeasure.PIXEL;
           _Width = 1.0f;
           _Height = 1.0f;
       }
        public UnitOfMeasure Type
        {
            get { return _UnitType; }
            set { _UnitType = value; }
        }
        public float Width
        {
            get { return _Width; }
            set { _Width = value; }
        }
        public float Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
    }
}
