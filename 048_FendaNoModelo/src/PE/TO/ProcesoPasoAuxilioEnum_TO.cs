/*
 * Lists the process steps, each an Id and a Nombre. List builds a new list in declaration order,
 * and the two lookups use Single over it, so an unknown or duplicated key throws. Ids are not
 * contiguous: 7 and 9 to 12 are unused, and the steps declared after ValidacionLiquidacion take
 * 14, 6, 8, 15, 13, 16 and 17.
 */
using FendaNo.Comun.Enums;
using System;
using System.Linq;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPasoAuxilioEnum_TO : Enumerador
    {
        // Constructor.
        public ProcesoPasoAuxilioEnum_TO(int id, string nombre) : base(id, nombre) { }

        // Datos...
        public static ProcesoPasoAuxilioEnum_TO Solicitud = new ProcesoPasoAuxilioEnum_TO(1, "Solicitud");
        /// <summary>
        /// Ids 2 to 6 match the EstadoPrestacionAuxilioEnum_TO values of the same names.
        /// AprobacionDocente (15 here, 31 there) and AprobacionPagoGalbedex (17 here, 40 there) do
        /// not, so an Id cannot be carried from one type to the other by number.
        /// </summary>
        public static ProcesoPasoAuxilioEnum_TO ValidacionDocumentos = new ProcesoPasoAuxilioEnum_TO(2, "ValidacionDocumentos");
        public static ProcesoPasoAuxilioEnum_TO Sustanciacion = new ProcesoPasoAuxilioEnum_TO(3, "Sustanciacion");
        public static ProcesoPasoAuxilioEnum_TO Liquidacion = new ProcesoPasoAuxilioEnum_TO(4, "Liquidacion");
        public static ProcesoPasoAuxilioEnum_TO ValidacionLiquidacion = new ProcesoPasoAuxilioEnum_TO(5, "ValidacionLiquidacion");
        public static ProcesoPasoAuxilioEnum_TO Respuesta = new ProcesoPasoAuxilioEnum_TO(14, "Respuesta");
        public static ProcesoPasoAuxilioEnum_TO ActoAdministrativo = new ProcesoPasoAuxilioEnum_TO(6, "ActoAdministrativo");
        public static ProcesoPasoAuxilioEnum_TO ValidacionActoAdministrativoGalbedex = new ProcesoPasoAuxilioEnum_TO(8, "ValidacionActoAdministrativoGalbedex");
        public static ProcesoPasoAuxilioEnum_TO AprobacionDocente = new ProcesoPasoAuxilioEnum_TO(15, "AprobacionDocente");
        public static ProcesoPasoAuxilioEnum_TO Finalizado = new ProcesoPasoAuxilioEnum_TO(13, "Finalizado");
        public static ProcesoPasoAuxilioEnum_TO GestionPago = new ProcesoPasoAuxilioEnum_TO(16, "GestionPago");
        public static ProcesoPasoAuxilioEnum_TO AprobacionPagoGalbedex = new ProcesoPasoAuxilioEnum_TO(17, "AprobacionPagoGalbedex");
        // Relación...
        public static IList<ProcesoPasoAuxilioEnum_TO> List()
        {
            // Holds twelve values, all fields of this class, in declaration order rather than Id
            // order, so a position in the list is not a step number.
            IList<ProcesoPasoAuxilioEnum_TO> list = new List<ProcesoPasoAuxilioEnum_TO>()
            {
                Solicitud
                , ValidacionDocumentos
                , Sustanciacion
                , Liquidacion
                , ValidacionLiquidacion
                , Respuesta
                , ActoAdministrativo
                , ValidacionActoAdministrativoGalbedex
                , AprobacionDocente
                , Finalizado
                , GestionPago
                , AprobacionPagoGalbedex
            };
            return list;
        }
        // Filtro por Nombre...
        public static new ProcesoPasoAuxilioEnum_TO FilterByName(string value)
        {
            // FilterByName("respuesta") returns Respuesta (14) because matching ignores case.
            ProcesoPasoAuxilioEnum_TO endData = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return endData;
        }
        // Filtro por Id...
        public static new ProcesoPasoAuxilioEnum_TO FilterById(int value)
        {
            // FilterById(7) throws InvalidOperationException because no step uses 7.
            ProcesoPasoAuxilioEnum_TO endData = List().Single(x => x.Id == value);
            return endData;
        }
    }
}
