/*
 * Defines twelve process steps as Enumerador instances. List() returns them in declaration order,
 * and FilterByName and FilterById search that array through Single, which throws when nothing
 * matches or more than one does.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE
{
    public class ProcesoPasoAuxilioEnum : Enumerador
    {
        /// <summary>
        /// Several names repeat those of other enumerations with other Ids. AprobacionDocente is 15
        /// here and 31 in EstadoPrestacionAuxilioEnum, and AprobacionPagoGalbedex is 17 here and 40
        /// there. ValidacionDocumentos is 2 here but 1 in AuxilioAsignacionEnum, so an Id must be
        /// read against its own enumeration.
        /// </summary>
        public static ProcesoPasoAuxilioEnum Solicitud = new(1, "Solicitud");
        public static ProcesoPasoAuxilioEnum ValidacionDocumentos = new(2, "ValidacionDocumentos");
        public static ProcesoPasoAuxilioEnum Sustanciacion = new(3, "Sustanciacion");
        public static ProcesoPasoAuxilioEnum Liquidacion = new(4, "Liquidacion");
        public static ProcesoPasoAuxilioEnum ValidacionLiquidacion = new(5, "ValidacionLiquidacion");
        /// <summary>
        /// Respuesta uses 14 and sits between Ids 5 and 6 in List(). The Ids 7 and 9 to 12 have no
        /// step, so FilterById(7) throws.
        /// </summary>
        public static ProcesoPasoAuxilioEnum Respuesta = new(14, "Respuesta");
        public static ProcesoPasoAuxilioEnum ActoAdministrativo = new(6, "ActoAdministrativo");
        public static ProcesoPasoAuxilioEnum ValidacionActoAdministrativoGalbedex = new(8, "ValidacionActoAdministrativoGalbedex");
        public static ProcesoPasoAuxilioEnum AprobacionDocente = new(15, "AprobacionDocente");
        public static ProcesoPasoAuxilioEnum Finalizado = new(13, "Finalizado");
        public static ProcesoPasoAuxilioEnum GestionPago = new(16, "GestionPago");
        public static ProcesoPasoAuxilioEnum AprobacionPagoGalbedex = new(17, "AprobacionPagoGalbedex");

        public ProcesoPasoAuxilioEnum(int id, string nombre) : base(id, nombre)
        {

        }

        public static IList<ProcesoPasoAuxilioEnum> List()
        {
            return new[] { 
                Solicitud, 
                ValidacionDocumentos, 
                Sustanciacion, 
                Liquidacion, 
                ValidacionLiquidacion,
                Respuesta,
                ActoAdministrativo, 
                ValidacionActoAdministrativoGalbedex, 
                AprobacionDocente,
                Finalizado,
                GestionPago,
                AprobacionPagoGalbedex
            };
        }

        public static ProcesoPasoAuxilioEnum FilterByName(string value)
        {
            var found = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return found;
        }
        public static ProcesoPasoAuxilioEnum FilterById(int value)
        {
            var found = List().Single(x => x.Id == value);
            return found;
        }
    }
}
