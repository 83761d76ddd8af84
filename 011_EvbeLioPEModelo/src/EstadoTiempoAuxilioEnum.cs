/*
 * Holds a fixed set of six time states, each with an id and a name, and looks them up by either
 * one. It also returns a subset of the ids as decimals. List builds a new array from the static
 * instances on each call, and both lookups run Single over it. An unknown id or name therefore
 * throws InvalidOperationException instead of returning null.
 */
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace EvbeLio.PE.Modelo
{
    public class EstadoTiempoAuxilioEnum : EnumHelper
    {
        public EstadoTiempoAuxilioEnum(int id, string nombre) : base(id, nombre)
        {
        }
        public static IList<EstadoTiempoAuxilioEnum> List()
        {
            return new[]
            {
                EnTerminos, PorVencer, Vencida,VencidaProcesarAutomaticamente, DesistimientoAutomático, CerrarSolicitud
            };
        }

        public static EstadoTiempoAuxilioEnum FilterByName(string value)
        {
            // Case is ignored but accents are not: "desistimientoautomático" matches id 5, while
            // "DesistimientoAutomatico" without the accent throws.
            var retorno = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return retorno;
        }

        public static EstadoTiempoAuxilioEnum FilterById(int value)
        {
            // Only ids 1 to 6 exist, so 0 or 7 throws.
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        public static IList<decimal> ListaTerminos()
        {
            // Yields 1, 2 and 3 as decimal, the numeric type the code properties of
            // SiguientePasoAuxilioEnum use. Ids 4 to 6 are left out.
            return new[] { (decimal)EnTerminos.Id, (decimal)PorVencer.Id,(decimal)Vencida.Id };
        }

        #region Instances
        public static EstadoTiempoAuxilioEnum EnTerminos = new EstadoTiempoAuxilioEnum(1, "EnTerminos");
        public static EstadoTiempoAuxilioEnum PorVencer = new EstadoTiempoAuxilioEnum(2, "PorVencer");
        public static EstadoTiempoAuxilioEnum Vencida = new EstadoTiempoAuxilioEnum(3, "Vencida");
        public static EstadoTiempoAuxilioEnum VencidaProcesarAutomaticamente = new EstadoTiempoAuxilioEnum(4, "VencidaProcesarAutomaticamente");
        public static EstadoTiempoAuxilioEnum DesistimientoAutomático = new EstadoTiempoAuxilioEnum(5, "DesistimientoAutomático");
        public static EstadoTiempoAuxilioEnum CerrarSolicitud = new EstadoTiempoAuxilioEnum(6, "CerrarSolicitud");
     
        #endregion
    }
}
