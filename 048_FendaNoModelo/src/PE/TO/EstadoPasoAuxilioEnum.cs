/*
 * Defines the five states of a step as static fields, each an id with a matching Nombre. List
 * collects them for lookup by id or by name, and the Lista methods group the ids into sets. Each
 * set is returned as decimals: ListaCurrent holds EnProceso, ListaComplete holds Resuelto, and
 * ListaFail holds the three other outcomes.
 */
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public class EstadoPasoAuxilioEnum : EnumHelper
    {
        public EstadoPasoAuxilioEnum(int id, string nombre) : base(id, nombre){}

        public static IList<EstadoPasoAuxilioEnum> List()
        {
            var list = new[]
            {
                EnProceso, Resuelto, Devuelto, Rechazado, ResueltoVencimientoTerminos
            };
            return list;
        }

        /// <summary>
        /// Name matching ignores case, so "resuelto" finds Resuelto. If no name matches, Single
        /// throws InvalidOperationException.
        /// </summary>
        public static EstadoPasoAuxilioEnum FilterByName(string value)
        {
            var usuario = List().Single(x => string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));
            return usuario;
        }

        public static EstadoPasoAuxilioEnum FilterById(int value)
        {
            var usuario = List().Single(x => x.Id == value);
            return usuario;
        }

        /// <summary>
        /// Each Lista method builds a new array on every call, so ListaFail gives {3, 4, 5}. The
        /// array has a fixed size, so calling Add or Remove through the IList throws
        /// NotSupportedException.
        /// </summary>
        public static IList<decimal> ListaEstadosEnvioCorreo() => new decimal[] { (decimal)Devuelto.Id };
        public static IList<decimal> ListaCurrent() => new decimal[] { (decimal)EnProceso.Id };
        public static IList<decimal> ListaFail() => new decimal[] { (decimal)Devuelto.Id, (decimal)Rechazado.Id, (decimal)ResueltoVencimientoTerminos.Id };
        public static IList<decimal> ListaComplete() => new decimal[] { (decimal)Resuelto.Id };


        public static EstadoPasoAuxilioEnum EnProceso = new EstadoPasoAuxilioEnum(1, "EnProceso");
        public static EstadoPasoAuxilioEnum Resuelto = new EstadoPasoAuxilioEnum(2, "Resuelto");
        public static EstadoPasoAuxilioEnum Devuelto = new EstadoPasoAuxilioEnum(3, "Devuelto");
        public static EstadoPasoAuxilioEnum Rechazado = new EstadoPasoAuxilioEnum(4, "Rechazado");
        public static EstadoPasoAuxilioEnum ResueltoVencimientoTerminos = new EstadoPasoAuxilioEnum(5, "ResueltoVencimientoTerminos");

    }
}
