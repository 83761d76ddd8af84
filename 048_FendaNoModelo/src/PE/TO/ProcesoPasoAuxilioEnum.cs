/*
 * Defines the twelve steps of the benefit process as static fields, each an id and a Nombre equal
 * to its field name. List gathers all of them, and FilterById and FilterByName find one step with
 * Single, which throws InvalidOperationException when nothing matches. The ids are unique, so no
 * lookup can match twice.
 */
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPasoAuxilioEnum : EnumHelper
    {
        public ProcesoPasoAuxilioEnum(int id, string nombre) : base(id, nombre){}

        public static IList<ProcesoPasoAuxilioEnum> List()
        {
            var list = new[]
            {
                Solicitud, ValidacionDocumentos, Sustanciacion, 
                Liquidacion, ValidacionLiquidacion, Respuesta,
                ActoAdministrativo, ValidacionActoAdministrativoGalbedex, 
                AprobacionDocente, Finalizado,GestionPago, AprobacionPagoGalbedex
            };
            return list;
        }

        public static ProcesoPasoAuxilioEnum FilterByName(string value)
        {
            var usuario = List().Single(x => string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));
            return usuario;
        }

        /// <summary>
        /// The ids used are 1 to 6, 8 and 13 to 17, so an id of 7 or of 9 to 12 makes Single throw.
        /// </summary>
        public static ProcesoPasoAuxilioEnum FilterById(int value)
        {
            var usuario = List().Single(x => x.Id == value);
            return usuario;
        }

        /// <summary>
        /// Because each Nombre equals its field name, FilterByName("sustanciacion") returns
        /// Sustanciacion.
        /// </summary>
        public static ProcesoPasoAuxilioEnum Solicitud = new ProcesoPasoAuxilioEnum(1, "Solicitud");
        public static ProcesoPasoAuxilioEnum ValidacionDocumentos = new ProcesoPasoAuxilioEnum(2, "ValidacionDocumentos");
        public static ProcesoPasoAuxilioEnum Sustanciacion = new ProcesoPasoAuxilioEnum(3, "Sustanciacion");
        public static ProcesoPasoAuxilioEnum Liquidacion = new ProcesoPasoAuxilioEnum(4, "Liquidacion");
        public static ProcesoPasoAuxilioEnum ValidacionLiquidacion = new ProcesoPasoAuxilioEnum(5, "ValidacionLiquidacion");

        /// <summary>
        /// Ids are separate for each class. Respuesta is 14 here, while 14 in
        /// EstadoPrestacionAuxilioEnum is DevueltaSustanciacion. AprobacionPagoGalbedex is 17 here
        /// but 40 there. So an id from one class cannot be passed to another class's FilterById.
        /// </summary>
        public static ProcesoPasoAuxilioEnum Respuesta = new ProcesoPasoAuxilioEnum(14, "Respuesta");

        public static ProcesoPasoAuxilioEnum ActoAdministrativo  = new ProcesoPasoAuxilioEnum(6, "ActoAdministrativo");
        public static ProcesoPasoAuxilioEnum ValidacionActoAdministrativoGalbedex = new ProcesoPasoAuxilioEnum(8, "ValidacionActoAdministrativoGalbedex");

        public static ProcesoPasoAuxilioEnum  AprobacionDocente = new ProcesoPasoAuxilioEnum(15, "AprobacionDocente");

        public static ProcesoPasoAuxilioEnum Finalizado = new ProcesoPasoAuxilioEnum(13, "Finalizado");

        public static ProcesoPasoAuxilioEnum GestionPago = new ProcesoPasoAuxilioEnum(16, "GestionPago");
        public static ProcesoPasoAuxilioEnum AprobacionPagoGalbedex = new ProcesoPasoAuxilioEnum(17, "AprobacionPagoGalbedex");
    }
}
