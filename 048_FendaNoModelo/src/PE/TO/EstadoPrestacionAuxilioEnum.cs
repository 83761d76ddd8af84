/*
 * Defines the 28 states a benefit request can hold as static fields, each an id and a Nombre equal
 * to its field name. List gathers every one of them, and FilterById and FilterByName scan that
 * list with Single. The Lista methods return small sets of these ids as decimals, which callers
 * test state codes against to decide what to process, email, edit or attach. The ids are unique
 * across all 28 states, so a lookup can fail only when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public  class EstadoPrestacionAuxilioEnum : EnumHelper
    {
        public EstadoPrestacionAuxilioEnum(int id, string nombre) : base(id, nombre){}
        public static IList<EstadoPrestacionAuxilioEnum> List()
        {
            // AprobacionPagoGalbedex (40) is declared below and is in this list, so
            // FilterById(40) and FilterByName("AprobacionPagoGalbedex") find it. A state is found
            // only if it is listed here.
            var list = new[]
            {
                Iniciada, ValidacionDocumentos, DevueltaValidacionDocumentos, Sustanciacion, DevueltaSustanciacion, Liquidacion, ValidacionLiquidacion, DevueltaValidacionLiquidacion,
                LiquidacionAprobada, RespuestaAuxilio , ActoAdministrativo, ValidacionActoAdministrativo, ActoAdministrativoAprobado, DevolucionActoAdministrativo,
                DevolucionActoAdministrativoGALBEDEX, AprobacionDocente, RecursoReposicion, SolicitudRechazada, Desistida, Finalizada,  FinalizadaVencimientoTerminos, PasoAPensionados,
                AprobadaParaPago, AsignadaACronograma, ReportadaAPagador ,Pagada, PagoRechazado, AprobacionPagoGalbedex
            };
            return list;
        }

        /// <summary>
        /// The comparison ignores case, so FilterByName("pagada") returns Pagada. A name that is
        /// not listed makes Single throw InvalidOperationException.
        /// </summary>
        public static EstadoPrestacionAuxilioEnum FilterByName(string value)
        {
            var usuario = List().Single(x => string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));
            return usuario;
        }

        /// <summary>
        /// The ids are not in declaration order and have gaps: 1 to 6, 13 to 15 and 22 to 40 are
        /// used. So FilterById(7) or FilterById(20) throws from Single.
        /// </summary>
        public static EstadoPrestacionAuxilioEnum FilterById(int value)
        {
            var usuario = List().Single(x => x.Id == value);
            return usuario;
        }

        /// <summary>
        /// Each Lista method builds a new fixed-size array on every call, so changing the result
        /// never affects later calls. ListaProcesarIniciada gives {1}.
        /// </summary>
        public static IList<decimal> ListaProcesarIniciada() => new decimal[] { (decimal) Iniciada.Id };
        /// <summary>
        /// ListaProcesarDevuelta and ListaEnvioCorreoDevuelta hold the same ids, {13, 14}.
        /// DevueltaValidacionLiquidacion (15) is in neither set.
        /// </summary>
        public static IList<decimal> ListaProcesarDevuelta() => new decimal[] { (decimal)DevueltaValidacionDocumentos.Id, (decimal)DevueltaSustanciacion.Id };
        public static IList<decimal> ListaEnvioCorreoDevuelta() => new decimal[] { (decimal)DevueltaValidacionDocumentos.Id, (decimal)DevueltaSustanciacion.Id };
        public static IList<decimal> ListaEnvioCorreoRechazada() => new decimal[] { (decimal)SolicitudRechazada.Id };
        public static IList<decimal> ListaEnvioCorreoFinalizadaVencimiento() => new decimal[] { (decimal)FinalizadaVencimientoTerminos.Id };
        /// <summary>
        /// This gives {22, 33}. SolicitudRechazada (33) also appears alone in
        /// ListaEnvioCorreoRechazada.
        /// </summary>
        public static IList<decimal> ListaOmitirExisteEstados() => new decimal[] { (decimal) Desistida.Id, (decimal)SolicitudRechazada.Id };
        public static IList<decimal> ListaPuedeEditar() => new decimal[] { (decimal) Iniciada.Id };
        /// <summary>
        /// Adds 13 and 14 to the {1} of ListaPuedeEditar, giving {1, 13, 14}.
        /// </summary>
        public static IList<decimal> ListaPuedeAdjuntar() => new decimal[] { (decimal) Iniciada.Id,(decimal)DevueltaValidacionDocumentos.Id, (decimal)DevueltaSustanciacion.Id };
        /// <summary>
        /// This gives {3, 5}. The trailing comma in the initializer adds no element.
        /// </summary>
        public static IList<decimal> ListaLimpiarCriterios() => new decimal[] { (decimal)Sustanciacion.Id, (decimal) ValidacionLiquidacion.Id, };


        /// <summary>
        /// Static fields are initialized in declaration order. List reads them when it is called,
        /// so a static initializer placed above these fields that called List or a filter would see
        /// null entries.
        /// </summary>
        public static EstadoPrestacionAuxilioEnum Iniciada = new EstadoPrestacionAuxilioEnum(1, "Iniciada");
        public static EstadoPrestacionAuxilioEnum ValidacionDocumentos = new EstadoPrestacionAuxilioEnum(2, "ValidacionDocumentos");
        public static EstadoPrestacionAuxilioEnum DevueltaValidacionDocumentos = new EstadoPrestacionAuxilioEnum(13, "DevueltaValidacionDocumentos");

        public static EstadoPrestacionAuxilioEnum Sustanciacion = new EstadoPrestacionAuxilioEnum(3, "Sustanciacion");

        public static EstadoPrestacionAuxilioEnum DevueltaSustanciacion = new EstadoPrestacionAuxilioEnum(14, "DevueltaSustanciacion");

        public static EstadoPrestacionAuxilioEnum Liquidacion = new EstadoPrestacionAuxilioEnum(4, "Liquidacion");
        public static EstadoPrestacionAuxilioEnum ValidacionLiquidacion = new EstadoPrestacionAuxilioEnum(5, "ValidacionLiquidacion");
        public static EstadoPrestacionAuxilioEnum DevueltaValidacionLiquidacion = new EstadoPrestacionAuxilioEnum(15, "DevueltaValidacionLiquidacion");
        public static EstadoPrestacionAuxilioEnum LiquidacionAprobada = new EstadoPrestacionAuxilioEnum(25, "LiquidacionAprobada");
        public static EstadoPrestacionAuxilioEnum RespuestaAuxilio = new EstadoPrestacionAuxilioEnum(26, "RespuestaAuxilio");

        public static EstadoPrestacionAuxilioEnum ActoAdministrativo = new EstadoPrestacionAuxilioEnum(6, "ActoAdministrativo");
        public static EstadoPrestacionAuxilioEnum ValidacionActoAdministrativo = new EstadoPrestacionAuxilioEnum(27, "ValidacionActoAdministrativo");
        public static EstadoPrestacionAuxilioEnum ActoAdministrativoAprobado = new EstadoPrestacionAuxilioEnum(28, "ActoAdministrativoAprobado");
        public static EstadoPrestacionAuxilioEnum DevolucionActoAdministrativo = new EstadoPrestacionAuxilioEnum(29, "DevolucionActoAdministrativo");
        public static EstadoPrestacionAuxilioEnum DevolucionActoAdministrativoGALBEDEX = new EstadoPrestacionAuxilioEnum(30, "DevolucionActoAdministrativoGALBEDEX");

        public static EstadoPrestacionAuxilioEnum AprobacionDocente = new EstadoPrestacionAuxilioEnum(31, "AprobacionDocente");

        public static EstadoPrestacionAuxilioEnum RecursoReposicion = new EstadoPrestacionAuxilioEnum(32, "RecursoReposicion");

        public static EstadoPrestacionAuxilioEnum SolicitudRechazada = new EstadoPrestacionAuxilioEnum(33, "SolicitudRechazada");
        public static EstadoPrestacionAuxilioEnum Desistida = new EstadoPrestacionAuxilioEnum(22, "Desistida");
        public static EstadoPrestacionAuxilioEnum Finalizada = new EstadoPrestacionAuxilioEnum(23, "Finalizada");
        public static EstadoPrestacionAuxilioEnum FinalizadaVencimientoTerminos = new EstadoPrestacionAuxilioEnum(24, "FinalizadaVencimientoTerminos");
        public static EstadoPrestacionAuxilioEnum PasoAPensionados = new EstadoPrestacionAuxilioEnum(34, "PasoAPensionados");

        /// <summary>
        /// Ids 35 to 39 run in sequence through PagoRechazado, and AprobacionPagoGalbedex takes 40.
        /// </summary>
        public static EstadoPrestacionAuxilioEnum AprobadaParaPago = new EstadoPrestacionAuxilioEnum(35, "AprobadaParaPago");

        public static EstadoPrestacionAuxilioEnum AsignadaACronograma = new EstadoPrestacionAuxilioEnum(36, "AsignadaACronograma");
        public static EstadoPrestacionAuxilioEnum ReportadaAPagador = new EstadoPrestacionAuxilioEnum(37, "ReportadaAPagador");
        public static EstadoPrestacionAuxilioEnum Pagada = new EstadoPrestacionAuxilioEnum(38, "Pagada");
        public static EstadoPrestacionAuxilioEnum PagoRechazado = new EstadoPrestacionAuxilioEnum(39, "PagoRechazado");
        /// <summary>
        /// Reachable through FilterById and FilterByName, because List() includes it.
        /// </summary>
        public static EstadoPrestacionAuxilioEnum AprobacionPagoGalbedex = new EstadoPrestacionAuxilioEnum(40, "AprobacionPagoGalbedex");


    }

}
