/*
 * Maintains validation rules whose formulas are stored together with a postfix form. Insertar and
 * Actualizar both send the formula through Posfijo before writing. Posfijo uses a throwaway
 * EvaluadorProPrc, and a failed conversion throws, so no rule is written with a formula it cannot
 * convert. Writes and deletes go through the single ReglaValidacionBD created in the constructor
 * and released in Dispose.
 */
using System;
using System.Data;


namespace EvbeLio.CL.Proceso
{
	using EVROLIN.HG.Comun;
	using EVROLIN.HG.BD;
	using EVROLIN.HG.Proceso;
	using EvbeLio.CL.BD;
	
	public class ReglaValidacionPrc:BasePrc
	{
        private ReglaValidacionBD bdReglaValidacion;
		
		public ReglaValidacionPrc(Motor MotorBD):base(MotorBD)
		{
            this.bdReglaValidacion = new ReglaValidacionBD(MotorBD);
		}

        /// <summary>
        /// The database object is disposed only on a managed dispose, but the reference is cleared
        /// in both cases before base cleanup. After that, calls that use the field throw
        /// NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                this.bdReglaValidacion.Dispose();
            }
            this.bdReglaValidacion = null;
			base.Dispose(disposing);
		}

        private string Posfijo(string Formula)
        {
            string sPosfijo = "";

            using (EvaluadorProPrc prcEvaluador = new EvaluadorProPrc(this.Motor, null,
                                                              null))
            {
                // InfixToPostfix returns 0 on success, and sPosfijo then holds the converted text.
                // Any other value i is appended to the evaluator's message, for example "...
                // Posicion 7" when i is 7.
                int i = prcEvaluador.InfixToPostfix(Formula, ref sPosfijo);
                if (i == 0)
                    return sPosfijo;
                else
                    throw new ApplicationException(prcEvaluador.m_sErrMsg + ". Posicion " + i.ToString());

            }
        }
        
        public void Insertar(string CodReglaValidacion, string ReglaValidacion, string Formula, string MensajeError)
        {
            string sPosfijo = Posfijo(Formula);
            this.bdReglaValidacion.Insertar(CodReglaValidacion, ReglaValidacion, Formula, sPosfijo, MensajeError);
        }
        
        public void Actualizar(string CodReglaValidacion, string ReglaValidacion, string Formula, string MensajeError )
        {
            string sPosfijo = Posfijo(Formula);
            this.bdReglaValidacion.Actualizar(CodReglaValidacion, ReglaValidacion, Formula, sPosfijo, MensajeError);
        }

        public void Borrar(string CodReglaValidacion)
        {
            this.bdReglaValidacion.Borrar(CodReglaValidacion);
        }

        public System.Data.IDbCommand CargarFiltro(string CodReglaValidacion, string ReglaValidacion)
        {
            // Builds its own ReglaValidacionBD instead of using the field, so the filter command
            // does not depend on this instance's state.
            EvbeLio.CL.BD.ReglaValidacionBD creglavalidacionbd = new EvbeLio.CL.BD.ReglaValidacionBD(this.Motor);
            return creglavalidacionbd.CargarFiltro(CodReglaValidacion, ReglaValidacion);
        }

	    }
}
