/*
 * Checks whether PanoramaInterpretacion_TSS holds a row with a given interpretation code and type.
 * It counts the matches with a command that each call creates on the instance's connection and
 * disposes on leaving the using block.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class PanoramaDetCargueMasivoBD : BaseBD
    {
        private IDbCommand dcSel;        
        private IDbConnection cnBD;
        public PanoramaDetCargueMasivoBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcSel.Dispose();
            }
            
            cnBD = null;
            dcSel = null;
            
            base.Dispose(disposing);
        }

        public Boolean validarPanoramaInterpretacion(decimal CodInterpretacion, string Tipo)
        {
            IDbCommand cmdSel;
            int Rows = 0;
            using (cmdSel = Motor.CrearCommand(cnBD))
            {
                cmdSel.CommandText = "select count(*) from PanoramaInterpretacion_TSS where TIPOINTERPRETACION= " + Motor.CrearParam(cmdSel, "TipoInterpretacion") + " and CODPANORAMAINTERPRETACION = " + Motor.CrearParam(cmdSel, "CodPanoramaInterpretacion");                
                Motor.ValorParam(cmdSel, "TipoInterpretacion", Tipo);
                Motor.ValorParam(cmdSel, "CodPanoramaInterpretacion", CodInterpretacion);
                // "0" is the fallback handed to LeerEscalar, and the count is parsed from its
                // string form. Any count above zero, whether one row or many, returns true.
                Rows = int.Parse(Motor.LeerEscalar(cmdSel, "0").ToString());
            }
            if (Rows != 0)
                return true;
            else
                return false;
        }
    }
}
