using System.Drawing;

namespace BelveBex
{
    /// <summary>
    /// Base of the things drawn beside a grid (scale labels, reference pointers). A colour change
    /// is remembered in IsColorChanged until the next draw rebuilds the labels.
    /// </summary>
    internal abstract class AnnotationObject
    {
        private Scaling scaling;
        private bool isOn = true;
        private Color annotationColor = Color.Gray;
        private bool isColorChanged = true;
        private Color oldColor;

        public Scaling Scaling
        {
            get { return scaling; }
            set { scaling = value; }
        }

        public bool IsOn
        {
            get { return isOn; }
            set { isOn = value; }
        }

        public Color AnnotationColor
        {
            get { return annotationColor; }
            set
            {
                annotationColor = value;
                isColorChanged = true;
            }
        }

        public bool IsColorChanged
        {
            get { return isColorChanged; }
            set { isColorChanged = value; }
        }

        public Color OldColor
        {
            get { return oldColor; }
            set { oldColor = value; }
        }

        public abstract void Draw(Trace hostTrace);

        public virtual void OnScalePerDivisionChanged() { }
        public virtual void OnSizeChanged() { }
        public virtual void OnReferenceLevelChanged() { }
        public virtual void OnReferencePositionChanged() { }
    }
}
