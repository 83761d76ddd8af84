/*
 * Defines six fixed time states as shared static instances, each pairing an integer Id with a
 * Nombre passed to the EnumHelper base. List gathers them in a new array on every call, and both
 * lookups search only that array with LINQ Single. An unknown or ambiguous key therefore throws
 * InvalidOperationException instead of returning null. ListaTerminos exposes the first three Ids
 * as decimals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Helper de Estado Tiempo
    /// </summary>
    public class EstadoTiempoAuxilioEnum : EnumHelper
    {
        public EstadoTiempoAuxilioEnum(int id, string nombre)
            : base(id, nombre)
        {
        }

        public static EstadoTiempoAuxilioEnum EnTerminos = new EstadoTiempoAuxilioEnum(1, "EnTerminos");
        public static EstadoTiempoAuxilioEnum PorVencer = new EstadoTiempoAuxilioEnum(2, "PorVencer");
        public static EstadoTiempoAuxilioEnum Vencida = new EstadoTiempoAuxilioEnum(3, "Vencida");
        public static EstadoTiempoAuxilioEnum VencidaProcesarAutomaticamente = new EstadoTiempoAuxilioEnum(4, "VencidaProcesarAutomaticamente");
        public static EstadoTiempoAuxilioEnum DesistimientoAutomático = new EstadoTiempoAuxilioEnum(5, "DesistimientoAutomático");
        public static EstadoTiempoAuxilioEnum CerrarSolicitud = new EstadoTiempoAuxilioEnum(6, "CerrarSolicitud");

        public static IList<EstadoTiempoAuxilioEnum> List()
        {
            return new[]
            {
              EnTerminos, PorVencer, Vencida,VencidaProcesarAutomaticamente,DesistimientoAutomático,CerrarSolicitud
            };
        }

        /// <summary>
        /// The match ignores case but not accents: "desistimientoautomático" finds
        /// DesistimientoAutomático, while "DesistimientoAutomatico" throws.
        /// </summary>
        public static EstadoTiempoAuxilioEnum FilterByName(string value)
        {
            var roles = List().Single(x =>
                string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));

            return roles;
        }

        public static EstadoTiempoAuxilioEnum FilterById(int value)
        {
            var roles = List().Single(x => x.Id == value);

            return roles;
        }

        /// <summary>
        /// Returns a fresh list of 1, 2 and 3 (EnTerminos, PorVencer, Vencida), leaving out states
        /// 4 to 6; callers can change the list without touching other calls.
        /// </summary>
        public static IList<decimal> ListaTerminos()
        {
            var listaTerminos = new List<decimal>    {(decimal)EstadoTiempoAuxilioEnum.EnTerminos.Id,
                (decimal)EstadoTiempoAuxilioEnum.PorVencer.Id, (decimal)EstadoTiempoAuxilioEnum.Vencida.Id
            };
            return listaTerminos;
        }
    }
}
