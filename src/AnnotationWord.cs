/*
 * Pairs a label's text with the screen rectangle it is drawn in.
 */
using System.Drawing;

namespace BelveBex {
	class AnnotationWord {
		public Rectangle dim;
		public string content;

		public AnnotationWord(string c, Rectangle d) {
			dim = d;
			content = c;
		}

		public AnnotationWord() {
		}
	}
}
