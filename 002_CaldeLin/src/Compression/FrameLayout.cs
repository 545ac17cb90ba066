namespace Compression
{
    /// <summary>
    /// frame size and component sampling factors
    /// </summary>
    class FrameLayout
    {
        #region members
        /// <summary>
        /// image height
        /// </summary>
        internal int Height;
        /// <summary>
        /// image width
        /// </summary>
        internal int Width;
        /// <summary>
        /// horizontal sampling factor of component 1
        /// </summary>
        internal int ComponentOneHorizontal;
        /// <summary>
        /// vertical sampling factor of component 1
        /// </summary>
        internal int ComponentOneVertical;
        /// <summary>
        /// horizontal sampling factor of component 2
        /// </summary>
        internal int ComponentTwoHorizontal;
        /// <summary>
        /// vertical sampling factor of component 2
        /// </summary>
        internal int ComponentTwoVertical;
        /// <summary>
        /// horizontal sampling factor of component 3
        /// </summary>
        internal int ComponentThreeHorizontal;
        /// <summary>
        /// vertical sampling factor of component 3
        /// </summary>
        internal int ComponentThreeVertical;
        /// <summary>
        /// horizontal sampling factor of component 4
        /// </summary>
        internal int ComponentFourHorizontal;
        /// <summary>
        /// vertical sampling factor of component 4
        /// </summary>
        internal int ComponentFourVertical;
        #endregion
        #region method
        /// <summary>
        /// initialize
        /// </summary>
        /// <param name="sof"></param>
        internal void LoadFrom(FrameHeader2 sof)
        {
            Height = sof.Height;//图片高
            Width = sof.Width;//图片宽
            ComponentOneHorizontal = (sof.ComponentOneSampling >> 4) & 0xf;
            ComponentOneVertical = sof.ComponentOneSampling & 0xf;
            ComponentTwoHorizontal = (sof.ComponentTwoSampling >> 4) & 0xf;
            ComponentTwoVertical = sof.ComponentTwoSampling & 0xf;
            ComponentThreeHorizontal = (sof.ComponentThreeSampling >> 4) & 0xf;
            ComponentThreeVertical = sof.ComponentThreeSampling & 0xf;
            ComponentFourHorizontal = (sof.ComponentFourSampling >> 4) & 0xf;
            ComponentFourVertical = sof.ComponentFourSampling & 0xf;
        }

        /// <summary>
        /// Copies the ten arguments into the fields in declaration order: y to Height, x to Width,
        /// and each argument after those to the next sampling field in turn.
        /// </summary>
        internal void LoadFrom(int y, int x, int Ay, int Acb, int Acr,
            int ncompn, int f00, int f01, int f10, int f11)
        {
            Height = y;
            Width = x;
            ComponentOneHorizontal = Ay;
            ComponentOneVertical = Acb;
            ComponentTwoHorizontal = Acr;
            ComponentTwoVertical = ncompn;
            ComponentThreeHorizontal = f00;
            ComponentThreeVertical = f01;
            ComponentFourHorizontal = f10;
            ComponentFourVertical = f11;
        }
        #endregion
    }
}
