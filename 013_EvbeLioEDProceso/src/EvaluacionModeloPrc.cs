/*
 * Delegates evaluation-model work to the data layer. CargarFiltro returns the command that
 * EvaluacionModeloBD builds for the two codes passed in. Borrar deletes a model by code through a
 * data object that is disposed when the call ends. An EvaluacionBD object is created with this
 * class and released in Dispose.
 */
using EvbeLio.ED.BD;
using System.Data;
using EvbeLio.ED.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.ED.Proceso
{
    public class EvaluacionModeloPrc : BasePrc
    {
        protected FiltroEstandarUC FiltroEstandarUC1;
        private EvaluacionBD dbEvaluacion;

        public EvaluacionModeloPrc(Motor MotorBD) : base(MotorBD)
        {
            dbEvaluacion = new EvaluacionBD(MotorBD);
        }

        protected override void
          Dispose( bool disposing)
        {
             if (disposing)
             {
                 dbEvaluacion.Dispose();
             }
             dbEvaluacion = null;
        
             base.Dispose(disposing);
        }

        public IDbCommand CargarFiltro(string CodModeloEvaluacion, string txtCodCargoEmpresa)
        {
            IDbCommand command;
            var dbEvaluacionModelo = new EvaluacionModeloBD(Motor);
            command = dbEvaluacionModelo.CargarFiltro(CodModeloEvaluacion, txtCodCargoEmpresa);

            return command;
        }

        /// <summary>
        /// The using block disposes the data object even when the delete throws.
        /// </summary>
        public void Borrar(string codModeloEvaluacion)
        {
            using(var bdEvaluacionModelo = new EvaluacionModeloBD(Motor))
            {
                bdEvaluacionModelo.Borrar(codModeloEvaluacion);
            }

        }
        
    }
}
