/*
 * Holds the workflow transitions of an auxilio request as a table. Each row takes a current
 * process step, request state and step outcome to a next process step and request state. Each row
 * also carries a Reparto flag of "S" or "N" and an assignment code that is 0 when no assignment is
 * set. Every code is an Id from another enumeration cast to decimal. All lookups scan List in
 * declaration order: Filtro with three or four codes finds the one forward transition, Filtro with
 * two codes searches backwards from a destination, and FiltroLista returns every forward match.
 */
using FendaNo.Modelo.PE;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;


namespace EvbeLio.PE.Modelo
{
    public class SiguientePasoAuxilioEnum : EnumHelper
    {
        /// <summary>
        /// CodProcesoPaso, CodEstadoPrestacion and CodEstadoPaso are the source columns: the step,
        /// request state and step outcome the request is in now. Together they form the key that
        /// the forward Filtro and FiltroLista match.
        /// </summary>
        public decimal CodProcesoPaso { get; private set; }
        public decimal CodEstadoPrestacion { get; private set; }
        public decimal CodEstadoPaso { get; private set; }
        /// <summary>
        /// CodProcesoPasoNuevo and CodEstadoPrestacionNuevo are the destination columns. The
        /// optional fourth Filtro argument and the two-argument Filtro compare against these.
        /// </summary>
        public decimal CodProcesoPasoNuevo { get; private set; }
        public decimal CodEstadoPrestacionNuevo { get; private set; }
        /// <summary>
        /// Every row holds "S" or "N" here, and only the two-argument Filtro reads it.
        /// </summary>
        public string Reparto { get; private set; }
        /// <summary>
        /// Holds an AuxilioAsignacionEnum id as decimal, or 0 in rows that set no assignment, such
        /// as Paso7.
        /// </summary>
        public decimal CodAuxilioAsignacion { get; private set; }
        /// <summary>
        /// All values are set once here, and the private setters keep them fixed for each shared
        /// static row.
        /// </summary>
        public SiguientePasoAuxilioEnum(int id, string nombre, decimal codProcesoPaso, decimal codEstadoPrestacion, decimal codEstadoPaso, decimal codProcesoPasoNuevo, decimal codEstadoPrestacionNuevo, string reparto, decimal codAuxilioAsignacion) : base(id, nombre)
        {
            CodProcesoPaso = codProcesoPaso;
            CodEstadoPrestacion = codEstadoPrestacion;
            CodEstadoPaso = codEstadoPaso;
            CodProcesoPasoNuevo = codProcesoPasoNuevo;
            CodEstadoPrestacionNuevo = codEstadoPrestacionNuevo;
            Reparto = reparto;
            CodAuxilioAsignacion = codAuxilioAsignacion;
        }
        public static IList<SiguientePasoAuxilioEnum> List()
        {
            // Order matters: the two-argument Filtro returns the first match in this order, so
            // moving a row can change its result.
            return new[] { Paso0, Paso1, Paso2, Paso3, Paso4, Paso5, Paso6, Paso7, Paso8, Paso9, Paso10, Paso11, Paso12, Paso13, Paso14, Paso15, Paso16, Paso17, Paso18, Paso19, Paso20, Paso21, Paso22, Paso23 };
        }

        public static SiguientePasoAuxilioEnum Filtro(decimal codProcesoPaso, decimal codEstadoPrestacion, decimal codEstadoPaso, decimal? codPasoNuevo = null)
        {
            try
            {
                SiguientePasoAuxilioEnum retorno = null;
                // With no fourth code, the three source codes alone must pick out one row. The
                // table as written names no trio of members twice.
                if (codPasoNuevo == null)
                {
                    retorno = List().Single(x => x.CodProcesoPaso == codProcesoPaso && x.CodEstadoPrestacion == codEstadoPrestacion && x.CodEstadoPaso == codEstadoPaso);
                }
                else
                {
                    // The destination step is an extra condition. For Solicitud, Iniciada and
                    // Resuelto, Paso1 is returned only if codPasoNuevo equals the
                    // ValidacionDocumentos step id; any other value leaves no match.
                    retorno = List().Single(x => x.CodProcesoPaso == codProcesoPaso && x.CodEstadoPrestacion == codEstadoPrestacion && x.CodEstadoPaso == codEstadoPaso && x.CodProcesoPasoNuevo == codPasoNuevo);
                }
                return retorno;
            }
            catch (Exception)
            {
                // The (int) casts drop any fractional part before the name lookups, so 3m becomes
                // 3.
                throw new ApplicationException(string.Format("El escenario de la prestación, para el paso {0} ({1}) y el estado de paso {2} ({3}) no esta contemplado en el flujo de la prestación", ProcesoPasoAuxilioEnum.FilterById((int)codProcesoPaso).Nombre, codProcesoPaso, EstadoPasoAuxilioEnum.FilterById((int)codEstadoPaso).Nombre, codEstadoPaso));
            }
        }

        /// <summary>
        /// Reverse lookup. The arguments are compared with the destination columns, not the source
        /// ones, and only rows with Reparto "S" count. Rows with the same destination carry the same
        /// assignment, so the first is returned. Nothing is rewrapped here, so no match surfaces as
        /// InvalidOperationException from First.
        /// </summary>
        public static SiguientePasoAuxilioEnum Filtro(decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // Example: for the Sustanciacion step and Sustanciacion state, Paso3 is skipped
            // because its Reparto is "N". Paso6 is then returned ahead of Paso19 because it comes
            // first in List.
            SiguientePasoAuxilioEnum retorno = List().First(x => x.CodProcesoPasoNuevo == codProcesoPaso && x.CodEstadoPrestacionNuevo == codEstadoPrestacion && x.Reparto == "S");
            return retorno;
        }

        public static List<SiguientePasoAuxilioEnum> FiltroLista(decimal codProcesoPaso, decimal codEstadoPrestacion, decimal codEstadoPaso)
        {
            // Unlike Filtro, a trio that matches nothing gives an empty list instead of an
            // exception.
            List<SiguientePasoAuxilioEnum> retorno = List().Where(x => x.CodProcesoPaso == codProcesoPaso && x.CodEstadoPrestacion == codEstadoPrestacion && x.CodEstadoPaso == codEstadoPaso).ToList();
            return retorno;
        }

        #region Instances

        /// <summary>
        /// Self-loop: a Solicitud whose step is still EnProceso stays at Solicitud with state
        /// Iniciada, with assignment 0 and Reparto "N".
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso0 = new SiguientePasoAuxilioEnum(0, "Paso0", (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id, (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id, (decimal)EstadoPasoAuxilioEnum.EnProceso.Id, (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id, (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id, "N", 0);

        /// <summary>
        /// A resolved new Solicitud moves to ValidacionDocumentos. With Reparto "S", this is the
        /// row the reverse lookup returns for that destination, ahead of Paso2.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso1 = new SiguientePasoAuxilioEnum(
         1,
         "Paso1",
         (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
         (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id,
         (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
         (decimal)ProcesoPasoAuxilioEnum.ValidacionDocumentos.Id,
         (decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id,
         "S",
         (decimal)AuxilioAsignacionEnum.ValidacionDocumentos.Id); 

        /// <summary>
        /// Has the same destination as Paso1 but starts from DevueltaValidacionDocumentos. Its "N"
        /// keeps it out of the reverse lookup even though it names an assignment.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso2 = new SiguientePasoAuxilioEnum(
          2,
          "Paso2",
          (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
          (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionDocumentos.Id,
          (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
          (decimal)ProcesoPasoAuxilioEnum.ValidacionDocumentos.Id,
          (decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id,
          "N",
          (decimal)AuxilioAsignacionEnum.ValidacionDocumentos.Id);

        /// <summary>
        /// A request returned from Sustanciacion, once resolved, goes back to Sustanciacion rather
        /// than through document validation again.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso3 = new SiguientePasoAuxilioEnum(
         3,
         "Paso3",
         (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
         (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id,
         (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
         (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
         (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id,
         "N",
         (decimal)AuxilioAsignacionEnum.Sustanciacion.Id);
      
        /// <summary>
        /// Paso4 and Paso5 both send a returned request that is resolved by time expiry to
        /// FinalizadaVencimientoTerminos under the Sustanciacion step, both with Reparto "S". The
        /// reverse lookup for that pair yields Paso4 because it is listed first.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso4 = new SiguientePasoAuxilioEnum(
         4,
         "Paso4",
         (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
         (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionDocumentos.Id,
         (decimal)EstadoPasoAuxilioEnum.ResueltoVencimientoTerminos.Id,
         (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
         (decimal)EstadoPrestacionAuxilioEnum.FinalizadaVencimientoTerminos.Id,
         "S",
         (decimal)AuxilioAsignacionEnum.Sustanciacion.Id);
       
        public static SiguientePasoAuxilioEnum Paso5 = new SiguientePasoAuxilioEnum(
         5,
         "Paso5",
         (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
         (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id,
         (decimal)EstadoPasoAuxilioEnum.ResueltoVencimientoTerminos.Id,
         (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
         (decimal)EstadoPrestacionAuxilioEnum.FinalizadaVencimientoTerminos.Id,
         "S",
         (decimal)AuxilioAsignacionEnum.Sustanciacion.Id);
       
        /// <summary>
        /// Resolved document validation leads to Sustanciacion with Reparto "S". It is one of only
        /// five "S" rows, with Paso1, Paso4, Paso5 and Paso19.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso6 = new SiguientePasoAuxilioEnum(
         6,
         "Paso6",
         (decimal)ProcesoPasoAuxilioEnum.ValidacionDocumentos.Id,
         (decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id,
         (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
         (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
         (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id,
         "S",
         (decimal)AuxilioAsignacionEnum.Sustanciacion.Id);
       
        /// <summary>
        /// Each Devuelto outcome, here and in Paso9, Paso12, Paso15, Paso17 and Paso18, ends in a
        /// Devuelta state with assignment 0. All of them except Paso12, which returns to
        /// Sustanciacion, go back to Solicitud.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso7 = new SiguientePasoAuxilioEnum(
         7,
         "Paso7",
         (decimal)ProcesoPasoAuxilioEnum.ValidacionDocumentos.Id,
         (decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id,
         (decimal)EstadoPasoAuxilioEnum.Devuelto.Id,
         (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
         (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionDocumentos.Id,
         "N",
         0);
      
        /// <summary>
        /// Resolved Sustanciacion proceeds to Liquidacion. Paso13, Paso14, Paso16 and Paso21 also
        /// lead to Liquidacion from other states of that step.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso8 = new SiguientePasoAuxilioEnum(
          8,
          "Paso8",
          (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id,
          (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
          (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id,
          "N",
          0)
        {
        };
        public static SiguientePasoAuxilioEnum Paso9 = new SiguientePasoAuxilioEnum(
         9,
         "Paso9",
         (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
         (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id,
         (decimal)EstadoPasoAuxilioEnum.Devuelto.Id,
         (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
         (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id,
         "N",
         0);
       
        /// <summary>
        /// Liquidacion to ValidacionLiquidacion names an assignment but has Reparto "N", as does
        /// Paso13, so the reverse lookup never returns either row.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso10 = new SiguientePasoAuxilioEnum(
          10,
          "Paso10",
          (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id,
          (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
          (decimal)ProcesoPasoAuxilioEnum.ValidacionLiquidacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id,
          "N",
          (decimal)AuxilioAsignacionEnum.ValidacionLiquidacion.Id);

        /// <summary>
        /// Resolved ValidacionLiquidacion leads to ActoAdministrativo. No other row has that
        /// destination.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso11 = new SiguientePasoAuxilioEnum(
          11,
          "Paso11",
          (decimal)ProcesoPasoAuxilioEnum.ValidacionLiquidacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id,
          (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
          (decimal)ProcesoPasoAuxilioEnum.ActoAdministrativo.Id,
          (decimal)EstadoPrestacionAuxilioEnum.ActoAdministrativo.Id,
          "N",
          0)
        {
        };
      
        public static SiguientePasoAuxilioEnum Paso12 = new SiguientePasoAuxilioEnum(
          12,
          "Paso12",
          (decimal)ProcesoPasoAuxilioEnum.ValidacionLiquidacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id,
          (decimal)EstadoPasoAuxilioEnum.Devuelto.Id,
          (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionLiquidacion.Id,
          "N",
          0)
          {
        };
        /// <summary>
        /// Paso13 and Paso18 share the source state DevueltaValidacionLiquidacion and differ only
        /// in outcome: Resuelto goes on to Liquidacion, while Devuelto goes back to Solicitud.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso13 = new SiguientePasoAuxilioEnum(
          13,
          "Paso13",
          (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionLiquidacion.Id,
          (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
          (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id,
          "N",
          (decimal)AuxilioAsignacionEnum.ValidacionLiquidacion.Id);
       
        /// <summary>
        /// Paso14 to Paso17 form two pairs, one for each returned-act state. In each pair, Resuelto
        /// proceeds to Liquidacion and Devuelto returns to Solicitud with DevueltaSustanciacion.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso14 = new SiguientePasoAuxilioEnum(
          14,
          "Paso14",
          (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativo.Id,
          (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
          (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id,
          "N",
          0)
          {
        };
       
        public static SiguientePasoAuxilioEnum Paso15 = new SiguientePasoAuxilioEnum(
          15,
          "Paso15",
          (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativo.Id,
          (decimal)EstadoPasoAuxilioEnum.Devuelto.Id,
          (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
          (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id,
          "N",
          0);
       
        public static SiguientePasoAuxilioEnum Paso16 = new SiguientePasoAuxilioEnum(
         16,
         "Paso16",
         (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
         (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativoGALBEDEX.Id,
         (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
         (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
         (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id,
         "N",
         0);
        
        public static SiguientePasoAuxilioEnum Paso17 = new SiguientePasoAuxilioEnum(
        17,
        "Paso17",
        (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
        (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativoGALBEDEX.Id,
        (decimal)EstadoPasoAuxilioEnum.Devuelto.Id,
        (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
        (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id,
        "N",
        0);
       
        public static SiguientePasoAuxilioEnum Paso18 = new SiguientePasoAuxilioEnum(
          18,
          "Paso18",
          (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionLiquidacion.Id,
          (decimal)EstadoPasoAuxilioEnum.Devuelto.Id,
          (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
          (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id,
          "N",
          0);
       
        /// <summary>
        /// A Rechazado outcome on a new Solicitud skips document validation and goes straight to
        /// Sustanciacion with Reparto "S".
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso19 = new SiguientePasoAuxilioEnum(
          19,
          "Paso19",
          (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
          (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id,
          (decimal)EstadoPasoAuxilioEnum.Rechazado.Id,
          (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id,
          "S",
          (decimal)AuxilioAsignacionEnum.Sustanciacion.Id);
     
        /// <summary>
        /// This is the only row whose destination step is Finalizado, and its Reparto is "N". The
        /// reverse lookup for Finalizado and FinalizadaVencimientoTerminos therefore finds no row
        /// and throws.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso20 = new SiguientePasoAuxilioEnum(
         20,
         "Paso20",
         (decimal)ProcesoPasoAuxilioEnum.Solicitud.Id,
         (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id,
         (decimal)EstadoPasoAuxilioEnum.ResueltoVencimientoTerminos.Id,
         (decimal)ProcesoPasoAuxilioEnum.Finalizado.Id,
         (decimal)EstadoPrestacionAuxilioEnum.FinalizadaVencimientoTerminos.Id,
         "N",
         0);

        /// <summary>
        /// A resolved RecursoReposicion rejoins the flow at Liquidacion, like the resolved
        /// returned-act rows.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso21 = new SiguientePasoAuxilioEnum(
        21,
        "Paso21",
        (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
        (decimal)EstadoPrestacionAuxilioEnum.RecursoReposicion.Id,
        (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
        (decimal)ProcesoPasoAuxilioEnum.Liquidacion.Id,
        (decimal)EstadoPrestacionAuxilioEnum.Liquidacion.Id,
        "N",
        0)
          {
        };


        /// <summary>
        /// Paso22 and Paso23 cover the two payment-rejection states, leading to
        /// AprobacionPagoGalbedex and to Respuesta respectively.
        /// </summary>
        public static SiguientePasoAuxilioEnum Paso22 = new SiguientePasoAuxilioEnum(
          22,
          "Paso22",
          (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
          (decimal)EstadoPrestacionAuxilioEnum.SustanciacionRechazoPago.Id,
          (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
          (decimal)ProcesoPasoAuxilioEnum.AprobacionPagoGalbedex.Id,
          (decimal)EstadoPrestacionAuxilioEnum.AprobacionPagoGalbedex.Id,
          "N",
          0)
        {
        };

        public static SiguientePasoAuxilioEnum Paso23 = new SiguientePasoAuxilioEnum(
         23,
         "Paso23",
         (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
         (decimal)EstadoPrestacionAuxilioEnum.SustanciacionRechazoPagoActo.Id,
         (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
         (decimal)ProcesoPasoAuxilioEnum.Respuesta.Id,
         (decimal)EstadoPrestacionAuxilioEnum.RespuestaAuxilio.Id,
         "N",
         0);

        #endregion
    }
}
