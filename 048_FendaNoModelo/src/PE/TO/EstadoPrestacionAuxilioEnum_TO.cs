/*
 * Lists the states a request can pass through, each with a distinct Id, and offers lookups by Id
 * or Nombre. Helper methods return fixed groups of Ids that other code can test a state against.
 * Every helper builds a new decimal list from the static fields on each call, so callers may
 * change the returned list without affecting anyone else. Several groups share members: Iniciada
 * appears in three of them, and so do DevueltaValidacionDocumentos and DevueltaSustanciacion.
 */
using FendaNo.Comun.Enums;
using System;
using System.Linq;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class EstadoPrestacionAuxilioEnum_TO : Enumerador
    {
        // Constructor.
        public EstadoPrestacionAuxilioEnum_TO(int id, string nombre) : base(id, nombre) { }

        // Datos...
        public static EstadoPrestacionAuxilioEnum_TO Iniciada = new EstadoPrestacionAuxilioEnum_TO(1, "Iniciada");
        /// <summary>
        /// Ids are neither contiguous nor in declaration order. The values 7 to 12 and 16 to 21 are
        /// unused, and the returned states take 13 to 15, so FilterById(7) throws.
        /// </summary>
        public static EstadoPrestacionAuxilioEnum_TO ValidacionDocumentos = new EstadoPrestacionAuxilioEnum_TO(2, "ValidacionDocumentos");
        public static EstadoPrestacionAuxilioEnum_TO DevueltaValidacionDocumentos = new EstadoPrestacionAuxilioEnum_TO(13, "DevueltaValidacionDocumentos");
        public static EstadoPrestacionAuxilioEnum_TO Sustanciacion = new EstadoPrestacionAuxilioEnum_TO(3, "Sustanciacion");
        public static EstadoPrestacionAuxilioEnum_TO DevueltaSustanciacion = new EstadoPrestacionAuxilioEnum_TO(14, "DevueltaSustanciacion");
        public static EstadoPrestacionAuxilioEnum_TO Liquidacion = new EstadoPrestacionAuxilioEnum_TO(4, "Liquidacion");
        public static EstadoPrestacionAuxilioEnum_TO ValidacionLiquidacion = new EstadoPrestacionAuxilioEnum_TO(5, "ValidacionLiquidacion");
        public static EstadoPrestacionAuxilioEnum_TO DevueltaValidacionLiquidacion = new EstadoPrestacionAuxilioEnum_TO(15, "DevueltaValidacionLiquidacion");
        /// <summary>
        /// From here Ids jump to 25 and up, while Desistida, Finalizada and
        /// FinalizadaVencimientoTerminos keep 22 to 24 further down. Sorting by Id therefore does
        /// not reproduce this sequence.
        /// </summary>
        public static EstadoPrestacionAuxilioEnum_TO LiquidacionAprobada = new EstadoPrestacionAuxilioEnum_TO(25, "LiquidacionAprobada");
        public static EstadoPrestacionAuxilioEnum_TO RespuestaAuxilio = new EstadoPrestacionAuxilioEnum_TO(26, "RespuestaAuxilio");
        public static EstadoPrestacionAuxilioEnum_TO ActoAdministrativo = new EstadoPrestacionAuxilioEnum_TO(6, "ActoAdministrativo");
        public static EstadoPrestacionAuxilioEnum_TO ValidacionActoAdministrativo = new EstadoPrestacionAuxilioEnum_TO(27, "ValidacionActoAdministrativo");
        public static EstadoPrestacionAuxilioEnum_TO ActoAdministrativoAprobado = new EstadoPrestacionAuxilioEnum_TO(28, "ActoAdministrativoAprobado");
        public static EstadoPrestacionAuxilioEnum_TO DevolucionActoAdministrativo = new EstadoPrestacionAuxilioEnum_TO(29, "DevolucionActoAdministrativo");
        public static EstadoPrestacionAuxilioEnum_TO DevolucionActoAdministrativoGALBEDEX = new EstadoPrestacionAuxilioEnum_TO(30, "DevolucionActoAdministrativoGALBEDEX");
        public static EstadoPrestacionAuxilioEnum_TO AprobacionDocente = new EstadoPrestacionAuxilioEnum_TO(31, "AprobacionDocente");
        public static EstadoPrestacionAuxilioEnum_TO RecursoReposicion = new EstadoPrestacionAuxilioEnum_TO(32, "RecursoReposicion");
        public static EstadoPrestacionAuxilioEnum_TO SolicitudRechazada = new EstadoPrestacionAuxilioEnum_TO(33, "SolicitudRechazada");
        public static EstadoPrestacionAuxilioEnum_TO Desistida = new EstadoPrestacionAuxilioEnum_TO(22, "Desistida");
        public static EstadoPrestacionAuxilioEnum_TO Finalizada = new EstadoPrestacionAuxilioEnum_TO(23, "Finalizada");
        public static EstadoPrestacionAuxilioEnum_TO FinalizadaVencimientoTerminos = new EstadoPrestacionAuxilioEnum_TO(24, "FinalizadaVencimientoTerminos");
        public static EstadoPrestacionAuxilioEnum_TO PasoAPensionados = new EstadoPrestacionAuxilioEnum_TO(34, "PasoAPensionados");
        public static EstadoPrestacionAuxilioEnum_TO AprobadaParaPago = new EstadoPrestacionAuxilioEnum_TO(35, "AprobadaParaPago");
        public static EstadoPrestacionAuxilioEnum_TO AsignadaACronograma = new EstadoPrestacionAuxilioEnum_TO(36, "AsignadaACronograma");
        public static EstadoPrestacionAuxilioEnum_TO ReportadaAPagador = new EstadoPrestacionAuxilioEnum_TO(37, "ReportadaAPagador");
        public static EstadoPrestacionAuxilioEnum_TO Pagada = new EstadoPrestacionAuxilioEnum_TO(38, "Pagada");
        public static EstadoPrestacionAuxilioEnum_TO PagoRechazado = new EstadoPrestacionAuxilioEnum_TO(39, "PagoRechazado");
        public static EstadoPrestacionAuxilioEnum_TO AprobacionPagoGalbedex = new EstadoPrestacionAuxilioEnum_TO(40, "AprobacionPagoGalbedex");

        // Relación...
        public static IList<EstadoPrestacionAuxilioEnum_TO> List()
        {
            // Holds all 28 values in declaration order. A value left out here cannot be found by
            // either lookup, even though its field exists.
            IList<EstadoPrestacionAuxilioEnum_TO> list = new List<EstadoPrestacionAuxilioEnum_TO>()
            {
                Iniciada
                , ValidacionDocumentos
                , DevueltaValidacionDocumentos
                , Sustanciacion
                , DevueltaSustanciacion
                , Liquidacion
                , ValidacionLiquidacion
                , DevueltaValidacionLiquidacion
                , LiquidacionAprobada
                , RespuestaAuxilio
                , ActoAdministrativo
                , ValidacionActoAdministrativo
                , ActoAdministrativoAprobado
                , DevolucionActoAdministrativo
                , DevolucionActoAdministrativoGALBEDEX
                , AprobacionDocente
                , RecursoReposicion
                , SolicitudRechazada
                , Desistida
                , Finalizada
                , FinalizadaVencimientoTerminos
                , PasoAPensionados
                , AprobadaParaPago
                , AsignadaACronograma
                , ReportadaAPagador
                , Pagada
                , PagoRechazado
                , AprobacionPagoGalbedex
            };
            return list;
        }
        // Filtro por Nombre...
        public static new EstadoPrestacionAuxilioEnum_TO FilterByName(string value)
        {
            // FilterByName("pagada") returns Pagada (38) because case is ignored, while an unknown
            // name throws rather than returning null.
            EstadoPrestacionAuxilioEnum_TO endData = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return endData;
        }
        // Filtro por Id...
        public static new EstadoPrestacionAuxilioEnum_TO FilterById(int value)
        {
            // Single also guards uniqueness: if two values ever shared an Id, every lookup of that
            // Id would throw.
            EstadoPrestacionAuxilioEnum_TO endData = List().Single(x => x.Id == value);
            return endData;
        }

        /// <summary>
        /// ListaProcesarIniciada and ListaPuedeEditar both return only Iniciada (1), but they are
        /// separate lists, so changing one does not change the other.
        /// </summary>
        public static IList<decimal> ListaProcesarIniciada()
        {
            IList<decimal> list = new List<decimal>() { Iniciada.Id };
            return list;
        }
        /// <summary>
        /// Returns Id 2, the same number that ProcesoPasoAuxilioEnum_TO uses for its own
        /// ValidacionDocumentos.
        /// </summary>
        public static IList<decimal> ListaValidacionDocumentos()
        {
            IList<decimal> list = new List<decimal>() { ValidacionDocumentos.Id };
            return list;
        }
        /// <summary>
        /// Holds 13 and 14 but not DevueltaValidacionLiquidacion (15), so a test against this list
        /// is false for 15.
        /// </summary>
        public static IList<decimal> ListaProcesarDevuelta()
        {
            IList<decimal> list = new List<decimal>() { DevueltaValidacionDocumentos.Id, DevueltaSustanciacion.Id };
            return list;
        }
        /// <summary>
        /// Holds the same two Ids as ListaProcesarDevuelta but is kept as a separate list.
        /// </summary>
        public static IList<decimal> ListaEnvioCorreoDevuelta()
        {
            IList<decimal> list = new List<decimal>() { DevueltaValidacionDocumentos.Id, DevueltaSustanciacion.Id };
            return list;
        }
        public static IList<decimal> ListaEnvioCorreoRechazada()
        {
            IList<decimal> list = new List<decimal>() { SolicitudRechazada.Id };
            return list;
        }
        /// <summary>
        /// Returns only FinalizadaVencimientoTerminos (24), and Finalizada (23) is not part of any
        /// helper list.
        /// </summary>
        public static IList<decimal> ListaEnvioCorreoFinalizadaVencimiento()
        {
            IList<decimal> list = new List<decimal>() { FinalizadaVencimientoTerminos.Id };
            return list;
        }
        /// <summary>
        /// SolicitudRechazada (33) appears here and in ListaEnvioCorreoRechazada, while Desistida
        /// (22) appears in no other helper.
        /// </summary>
        public static IList<decimal> ListaOmitirExisteEstados()
        {
            IList<decimal> list = new List<decimal>() { Desistida.Id, SolicitudRechazada.Id };
            return list;
        }

        public static IList<decimal> ListaPuedeEditar()
        {
            IList<decimal> list = new List<decimal>() { Iniciada.Id };
            return list;
        }

        /// <summary>
        /// Extends the single Id of ListaPuedeEditar with the two returned states 13 and 14, so
        /// this list holds three Ids where that one holds one.
        /// </summary>
        public static IList<decimal> ListaPuedeAdjuntar()
        {
            IList<decimal> list = new List<decimal>() { Iniciada.Id, DevueltaValidacionDocumentos.Id, DevueltaSustanciacion.Id };
            return list;
        }

        /// <summary>
        /// Pairs Sustanciacion (3) with ValidacionLiquidacion (5). Liquidacion (4) falls between
        /// them by Id but is not included.
        /// </summary>
        public static IList<decimal> ListaLimpiarCriterios()
        {
            IList<decimal> list = new List<decimal>() { Sustanciacion.Id, ValidacionLiquidacion.Id };
            return list;
        }
    }
}
