/*
 * Enums that steer XML part insertion: the node kind, the behaviour on a missing XPath, and the
 * behaviour on an existing key. The zero defaults are Element, Create and Update.
 */
using SolroRa.Utillity;
using System;
using System.Windows.Forms;

namespace SolroRa.BraneTec.utils
{
    public enum EnumAddXmlPartNodeType
    {
        Element = 0,
        Attribute = 1
    }

    public enum EnumAddXmlPartNodeWhenXpathNotExist
    {
        Create = 0,
        Return = 1,
    }

    public enum EnumAddXmlPartNodeWhenKeyExist
    {
        Update = 0,
        Return = 1,
    }
}
