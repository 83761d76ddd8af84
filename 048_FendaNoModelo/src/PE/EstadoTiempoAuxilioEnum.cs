/*
 * Defines six values with Ids 1 to 6 as Enumerador instances, using the same List, FilterByName
 * and FilterById pattern as the other enumerations here. ListaTerminos adds the first three Ids as
 * decimals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Comun.Enums;

namespace FendaNo.Modelo.PE
{
    public class EstadoTiempoAuxilioEnum : Enumerador
    {
        public static EstadoTiempoAuxilioEnum EnTerminos = new(1, "EnTerminos");
        public static EstadoTiempoAuxilioEnum PorVencer = new(2, "PorVencer");
        public static EstadoTiempoAuxilioEnum Vencida = new(3, "Vencida");
        public static EstadoTiempoAuxilioEnum VencidaProcesarAutomaticamente = new(4, "VencidaProcesarAutomaticamente");
        /// <summary>
        /// The name keeps the accented "ó", and OrdinalIgnoreCase folds only letter case, so
        /// FilterByName("DesistimientoAutomatico") throws.
        /// </summary>
        public static EstadoTiempoAuxilioEnum DesistimientoAutomático = new(5, "DesistimientoAutomático");
        public static EstadoTiempoAuxilioEnum CerrarSolicitud = new(6, "CerrarSolicitud");

        public EstadoTiempoAuxilioEnum(int id, string nombre) : base(id, nombre)
        {
        }

        public static IList<EstadoTiempoAuxilioEnum> List()
        {
            return new[] { EnTerminos, PorVencer, Vencida, VencidaProcesarAutomaticamente, DesistimientoAutomático, CerrarSolicitud };
        }

        public static EstadoTiempoAuxilioEnum FilterByName(string value)
        {
            var found = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return found;
        }
        public static EstadoTiempoAuxilioEnum FilterById(int value)
        {
            var found = List().Single(x => x.Id == value);
            return found;
        }

        public static IList<decimal> ListaTerminos()
        {
            // Holds EnTerminos, PorVencer and Vencida (1 to 3); the three values from 4 up are
            // left out.
            return new[] { (decimal)EnTerminos.Id, (decimal)PorVencer.Id, (decimal)Vencida.Id };
        }
    }
}
