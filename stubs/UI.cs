// Stand-in for UnityEngine.UI: the values of a Text, a Dropdown and a Slider, with no drawing.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        public string text = "";
    }

    public sealed class Dropdown : Behaviour
    {
        public readonly List<OptionData> options = new List<OptionData>();
        public int value;

        public sealed class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }
    }

    public sealed class Slider : Behaviour
    {
        public float value;
    }
}
