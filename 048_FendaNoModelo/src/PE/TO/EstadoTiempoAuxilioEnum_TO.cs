/*
 * Lists six time-status values for an aid request, from EnTerminos through overdue states to
 * automatic handling and closing, and resolves an id or a case-insensitive name to its static
 * instance. ListaTerminos picks out the first three statuses as decimal ids, so callers can test a
 * value against them without naming each member.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public class EstadoTiempoAuxilioEnum_TO : Enumerador
    {
        public EstadoTiempoAuxilioEnum_TO(int id, string nombre) : base(id, nombre)
        {
        }
        
        /// <summary>
        /// Builds a new array on every call, holding the six static instances in id order; both
        /// lookups scan it, so a new status must be added here as well as declared as a field.
        /// </summary>
        public static IList<EstadoTiempoAuxilioEnum_TO> List()
        {
            return new EstadoTiempoAuxilioEnum_TO[] {
                EnTerminos,
                PorVencer,
                Vencida,
                VencidaProcesarAutomaticamente,
                DesistimientoAutomático,
                CerrarSolicitud,
            };
        }

        public static EstadoTiempoAuxilioEnum_TO FilterByName(string value)
        {
            var retorno = List().Single(x => string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));
            return retorno;
        }

        public static EstadoTiempoAuxilioEnum_TO FilterById(int value)
        {
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        /// <summary>
        /// Returns ids 1, 2 and 3 (EnTerminos, PorVencer, Vencida) converted to decimal; ids 4 to 6
        /// are left out.
        /// </summary>
        public static IList<decimal> ListaTerminos()
        {
            return new decimal[] {
                EnTerminos.Id,
                PorVencer.Id,
                Vencida.Id
            };
        }

        public static EstadoTiempoAuxilioEnum_TO EnTerminos = new EstadoTiempoAuxilioEnum_TO(1, "EnTerminos");
        public static EstadoTiempoAuxilioEnum_TO PorVencer = new EstadoTiempoAuxilioEnum_TO(2, "PorVencer");
        public static EstadoTiempoAuxilioEnum_TO Vencida = new EstadoTiempoAuxilioEnum_TO(3, "Vencida");
        public static EstadoTiempoAuxilioEnum_TO VencidaProcesarAutomaticamente = new EstadoTiempoAuxilioEnum_TO(4, "VencidaProcesarAutomaticamente");
        public static EstadoTiempoAuxilioEnum_TO DesistimientoAutomático = new EstadoTiempoAuxilioEnum_TO(5, "DesistimientoAutomático");
        public static EstadoTiempoAuxilioEnum_TO CerrarSolicitud = new EstadoTiempoAuxilioEnum_TO(6, "CerrarSolicitud");
    }
}
