/*
 * A thin process layer over SentenciaBD. Insertar, Actualizar and Seleccionar pass their arguments
 * in the same order, unchanged, to the one SentenciaBD created in the constructor, and Dispose
 * releases it. No value is checked here. Parameters typed object are forwarded exactly as the
 * caller gives them, while the dates and the type and method codes are strongly typed.
 */
using System;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;


namespace EvbeLio.CL.Proceso
{
    public class SentenciaPrc:BasePrc
    {
        private SentenciaBD bdSentencia;

        public SentenciaPrc(Motor MotorBD):base(MotorBD)
        {
            this.bdSentencia = new SentenciaBD(MotorBD);
        }

        public void Insertar(decimal NumVinculacion ,  string CodSentencia ,  DateTime FechaIni ,  DateTime FechaFin ,  object CodActoAdministrativo ,  object Fecha ,  object NumActoAdministrativo ,  decimal CodSentenciaTipo ,  decimal CodSentenciaMetodo ,  object FechaProceso ,  object Obs ,  object Estado)
        {
            // The argument order must match SentenciaBD.Insertar exactly. Many neighbouring
            // parameters share a type, so swapping two of them would still compile.
            this.bdSentencia.Insertar(NumVinculacion , CodSentencia ,  FechaIni,  FechaFin ,  CodActoAdministrativo ,  Fecha ,  NumActoAdministrativo, CodSentenciaTipo ,  CodSentenciaMetodo ,  FechaProceso, Obs ,  Estado );
        }

        public void Actualizar(decimal NumVinculacion ,  string CodSentencia ,  DateTime FechaIni ,  DateTime FechaFin ,  object CodActoAdministrativo ,  object Fecha ,  object NumActoAdministrativo, decimal CodSentenciaTipo, decimal CodSentenciaMetodo, object FechaProceso, object Obs, object Estado)
        {
            this.bdSentencia.Actualizar(NumVinculacion , CodSentencia , FechaIni, FechaFin, CodActoAdministrativo, Fecha, NumActoAdministrativo, CodSentenciaTipo, CodSentenciaMetodo, FechaProceso, Obs, Estado);
        }

        /// <summary>
        /// Returns nothing. Whatever Seleccionar loads stays inside bdSentencia, and this class
        /// does not expose it.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion)
        {
            this.bdSentencia.Seleccionar(NumVinculacion);
        }

        /// <summary>
        /// A managed dispose disposes bdSentencia, and the field is nulled in both cases. Any later
        /// Insertar, Actualizar or Seleccionar then fails with NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.bdSentencia.Dispose();
            }
            this.bdSentencia = null;
            base.Dispose(disposing);
        }
    }
}
