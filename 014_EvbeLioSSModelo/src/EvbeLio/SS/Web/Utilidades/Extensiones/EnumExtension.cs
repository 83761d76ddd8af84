/*
 * Builds an MVC SelectList from an enum type, using each member's underlying value as the key and
 * its [Description] text, or else its name, as the display text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;

// Enum desplegables
namespace EvbeLio.SS.Web.Utilidades.Extensiones
{
    public static class EnumExtension
    {
        public static SelectList SelectListPorEnum<TEnum>(int itemSeleccionado = 0)
        {
            // Convert.ToByte throws OverflowException for any member value outside 0 to 255.
            List<KeyValuePair<byte, string>> datos = Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Select((p, i) => new KeyValuePair<byte, string>(Convert.ToByte(p), (p as Enum).ObtenerDescripcion())).ToList();
            return new SelectList(datos, "Key", "Value", itemSeleccionado);
        }

        private static string ObtenerDescripcion(this Enum en)
        {
            var memInfo = en.GetType().GetMember(en.ToString());
            // Values with no single member, such as an undefined 7, return their ToString text.
            if (memInfo.Length == 0)
                return en.ToString();

            var info = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

            return info.Length > 0 ? ((DescriptionAttribute)info[0]).Description : en.ToString();
        }
    }
}
