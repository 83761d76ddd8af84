/*
 * Reads and updates continuous-process records through a context built from the Motor passed to
 * the constructor; Dispose releases that context and the connection also created there. A caller
 * can list the active processes that are due and stamp the start with ActualizarPreProceso. It
 * then stamps the finish and the next run time with ActualizarFechasProceso, and logs failures
 * through InsertarError. CargarFiltro returns a listing of processes, each with its latest error
 * text. Every update method saves its change at once.
 */
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVROLIN.HG.BD
{
	public class ProcesoContinuoBD : BaseBD
	{
		/// <summary>
		/// Shared by every method and set to null in Dispose, so no call works after disposal.
		/// </summary>
		private Contexto.HGContexto _HGContexto;
		private System.Data.IDbConnection _dbConnection;

		public ProcesoContinuoBD(Motor MotorBD)
            : base(MotorBD)
		{
			this._HGContexto = new Contexto.HGContexto(this.Motor);
			this._dbConnection = this.Motor.CrearConnection();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this._HGContexto.Dispose();
				this._dbConnection.Dispose();
			}

			this._HGContexto = null;
			this._dbConnection = null;

			base.Dispose(disposing);
		}
		/// <summary>
		/// Finds the connection through the entity's CODCONEXION and returns null when either
		/// record is missing.
		/// </summary>
		public Conexion_MH SeleccionarConexion(decimal codEntidad)
		{
		    return (from e in _HGContexto.Entidad_MH
		                    join c in _HGContexto.Conexion_MH on e.CODCONEXION equals c.CODCONEXION
		                    where e.CODENTIDAD == codEntidad
		                    select c).FirstOrDefault();
		}
		public Conexion_MH SeleccionarConexion(string codConexion)
		{
		    return _HGContexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
		}
		public List<ProcesoContinuo_MH> SeleccionarParaEjecutarLista()
		{
			// A process is due when ACTIVO is "S" and its next run date is either unset or not
			// after now, so a process that was never scheduled runs at once.
			return _HGContexto.ProcesoContinuo_MH.Where(x => x.ACTIVO == "S" && (!x.FECHAPROXIMAEJECUCION.HasValue || x.FECHAPROXIMAEJECUCION.Value <= DateTime.Now)).ToList();
		}
		public void ActualizarPreProceso(decimal codProcesoContinuo)
		{
			var proceso = _HGContexto.ProcesoContinuo_MH.FirstOrDefault(x => x.CODPROCESOCONTINUO == codProcesoContinuo);
			if (proceso != null)
			{
				proceso.FECHAINIULTIMAEJECUCION = DateTime.Now;
				_HGContexto.SaveChanges();
			}
		}
		public void ActualizarFechasProceso(decimal codProcesoContinuo)
		{
			var proceso = _HGContexto.ProcesoContinuo_MH.FirstOrDefault(x => x.CODPROCESOCONTINUO == codProcesoContinuo);
			if (proceso != null)
			{
				// A null interval becomes 1440 minutes and anything under 60 is raised to 60. For
				// example, 15 schedules the next run one hour from now.
				int minutos = Convert.ToInt32(proceso.MINUTOSPROXIMAEJECUCION ?? 1440);
				minutos = minutos >= 60 ? minutos : 60;
				proceso.FECHAULTIMAEJECUCION = DateTime.Now;
				proceso.FECHAPROXIMAEJECUCION = DateTime.Now.AddMinutes(minutos);
				_HGContexto.SaveChanges();
			}
		}
		public void InsertarError(decimal codProcesoContinuo, string mensajeError, string referencia1, string referencia2 = null, string referencia3 = null)
		{
			decimal maximo = 0;
			// The new key is the current maximum plus one, or 1 when the table is empty.
			if (_HGContexto.ProcesoContinuoError_MH.Any())
				maximo = _HGContexto.ProcesoContinuoError_MH.Max(x => x.CODPROCESOCONTINUOERROR);
			ProcesoContinuoError_MH _p = new ProcesoContinuoError_MH()
			{
				CODPROCESOCONTINUOERROR = ++maximo,
				CODPROCESOCONTINUO = codProcesoContinuo,
				REFERENCIA1 = referencia1,
				REFERENCIA2 = referencia2,
				REFERENCIA3 = referencia3,
				MENSAJEERROR = mensajeError,
				FECHA = DateTime.Now
			};
			_HGContexto.ProcesoContinuoError_MH.Add(_p);
			_HGContexto.SaveChanges();
		}

        public List<ProcesoContinuoFiltroItem_M> CargarFiltro(ProcesoContinuoFiltro_M modelo)
        {
            IQueryable<ProcesoContinuoFiltroItem_M> lista = _HGContexto.ProcesoContinuo_MH.OrderBy(pc => pc.CODPROCESOCONTINUO).Select(pc => new ProcesoContinuoFiltroItem_M() { ProcesoContinuo = pc });
            // Only the first 200 processes, ordered by code, are returned.
            List<ProcesoContinuoFiltroItem_M> respuesta = lista.Take(200).ToList();
            foreach (ProcesoContinuoFiltroItem_M item in respuesta)
            {
                // The latest error is the one with the highest code, fetched with a separate query
                // for each process. Its text reads "code (short date): REFERENCIA1. message".
                ProcesoContinuoError_MH procesoContinuoError = _HGContexto.ProcesoContinuoError_MH.Where(x => x.CODPROCESOCONTINUO == item.ProcesoContinuo.CODPROCESOCONTINUO).OrderBy(x => x.CODPROCESOCONTINUOERROR)?.ToList()?.LastOrDefault();
                if (procesoContinuoError != null)
                    item.UltimoError = string.Format("{0} ({1}): {2}. {3}", procesoContinuoError.CODPROCESOCONTINUOERROR, procesoContinuoError.FECHA.ToShortDateString(), procesoContinuoError.REFERENCIA1, procesoContinuoError.MENSAJEERROR);
            }
            return respuesta;
        }
        /// <summary>
        /// Returns null when no process has that code.
        /// </summary>
        public ProcesoContinuo_MH Seleccionar(decimal codProcesoContinuo)
        {
            return _HGContexto.ProcesoContinuo_MH.FirstOrDefault(x => x.CODPROCESOCONTINUO == codProcesoContinuo);
        }
    }
}
