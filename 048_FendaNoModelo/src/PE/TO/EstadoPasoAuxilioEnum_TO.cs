/*
 * Lists the five states a step can hold, with lookups by Id or Nombre and small Id lists that
 * group them. ListaCurrent, ListaComplete and ListaFail split the five Ids with no overlap and no
 * gaps: 1 is current, 2 is complete, and 3 to 5 are failed.
 */
using FendaNo.Comun.Enums;
using System;
using System.Linq;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class EstadoPasoAuxilioEnum_TO : Enumerador
    {
        // Constructor.
        public EstadoPasoAuxilioEnum_TO(int id, string nombre) : base(id, nombre) { }

        // Datos...
        public static EstadoPasoAuxilioEnum_TO EnProceso = new EstadoPasoAuxilioEnum_TO(1, "EnProceso");
        public static EstadoPasoAuxilioEnum_TO Resuelto = new EstadoPasoAuxilioEnum_TO(2, "Resuelto");
        public static EstadoPasoAuxilioEnum_TO Devuelto = new EstadoPasoAuxilioEnum_TO(3, "Devuelto");
        public static EstadoPasoAuxilioEnum_TO Rechazado = new EstadoPasoAuxilioEnum_TO(4, "Rechazado");
        public static EstadoPasoAuxilioEnum_TO ResueltoVencimientoTerminos = new EstadoPasoAuxilioEnum_TO(5, "ResueltoVencimientoTerminos");
        // Relación...
        public static IList<EstadoPasoAuxilioEnum_TO> List()
        {
            IList<EstadoPasoAuxilioEnum_TO> list = new List<EstadoPasoAuxilioEnum_TO>()
            {
                EnProceso
                , Resuelto
                , Devuelto
                , Rechazado
                , ResueltoVencimientoTerminos
            };
            return list;
        }
        // Filtro por Nombre...
        public static new EstadoPasoAuxilioEnum_TO FilterByName(string value)
        {
            EstadoPasoAuxilioEnum_TO endData = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return endData;
        }
        // Filtro por Id...
        public static new EstadoPasoAuxilioEnum_TO FilterById(int value)
        {
            // Ids run 1 to 5 with no gaps, and any other value makes Single throw
            // InvalidOperationException.
            EstadoPasoAuxilioEnum_TO endData = List().Single(x => x.Id == value);
            return endData;
        }


        /// <summary>
        /// Only Devuelto (3) is in this list, so Rechazado and ResueltoVencimientoTerminos are left
        /// out even though they are also in ListaFail.
        /// </summary>
        public static IList<decimal> ListaEstadosEnvioCorreo()
        {
            // Each helper builds a new decimal list on every call, so a caller that adds to the
            // returned list changes nothing for later callers.
            IList<decimal> list = new List<decimal>() { Devuelto.Id };
            return list;
        }

        public static IList<decimal> ListaCurrent()
        {
            IList<decimal> list = new List<decimal>() { EnProceso.Id };
            return list;
        }
        public static IList<decimal> ListaFail()
        {
            // ResueltoVencimientoTerminos (5) counts as a failure here despite its Resuelto
            // prefix, and it is not in ListaComplete.
            IList<decimal> list = new List<decimal>() { Devuelto.Id, Rechazado.Id, ResueltoVencimientoTerminos.Id };
            return list;
        }
        public static IList<decimal> ListaComplete()
        {
            IList<decimal> list = new List<decimal>() { Resuelto.Id };
            return list;
        }

    }
}
