/*
 * Turns an enum's members into an MVC select list, using each member's Description attribute text
 * when present and its name otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Utilidades.Extensiones
{
    public static class EnumExtension
    {
        public static SelectList SelectListPorEnum<TEnum>(int? itemSeleccionado = null)
        {
            // Values go through Convert.ToByte, so a member outside 0 to 255 throws
            // OverflowException.
            List<KeyValuePair<byte, string>> items = Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Select((p, i) => new KeyValuePair<byte, string>(Convert.ToByte(p), (p as Enum).ObtenerDescripcion())).ToList();
            return new SelectList(items, "Key", "Value", itemSeleccionado);
        }

        public static string ObtenerDescripcion(this Enum en)
        {
            var member = en.GetType().GetMember(en.ToString());

            // A value with no matching member, such as an undefined number whose text is "99",
            // falls back to that text.
            if (member.Length == 0) return en.ToString();

            object[] attrs = member[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

            return (attrs.Length > 0) ? ((DescriptionAttribute)attrs[0]).Description : en.ToString();
        }

    }
}
