// Stand-in for the attributes of PropertyTools.DataAnnotations, which the package registry here does not serve.
using System;

namespace PropertyTools.DataAnnotations
{
    public enum SelectorStyle
    {
        ComboBox
    }

    public class CategoryAttribute : Attribute
    {
        public CategoryAttribute(string category) { }
    }

    public class SelectorStyleAttribute : Attribute
    {
        public SelectorStyleAttribute(SelectorStyle selectorStyle) { }
    }

    public class BrowsableAttribute : Attribute
    {
        public BrowsableAttribute(bool browsable) { }
    }
}
