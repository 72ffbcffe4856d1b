// Stand-in for the TextMeshPro text renderer, which is not rebuilt here: it holds a text and its
// colour, and the example prints the text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text;

        public Color color;
    }
}
