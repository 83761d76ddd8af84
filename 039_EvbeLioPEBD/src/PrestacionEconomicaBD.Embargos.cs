/*
 * Data-access operations on the shared _contexto for economic benefits and embargoes: a query of
 * benefits by the holder's document, updates that stamp Motor.Certificado.Usuario and the current
 * time on embargo and periodic-novelty rows, a state advance for cesantías requests that adds a
 * process step, and the clearing and adding of liquidation messages. Every write method persists
 * through SaveChanges on the same context, so changes left pending by earlier calls on it are
 * saved too.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.BD
{
	public partial class PrestacionEconomicaBD : EVROLIN.HG.BD.BaseBD
	{
		public IEnumerable<FendaNo.Modelo.PE.PrestacionEconomica_MPE> ObtenerPrestacionEconomicaLista(decimal codTipoDocumento, string numeroDocumento, bool soloPagadas = false)
		{
			// Joins information rows to benefits by benefit code and filters by document type and
			// number; with soloPagadas false the state term is always true, otherwise only state
			// 44 rows remain. ToList runs the query at once.
			return (from pi in _contexto.PrestacionInformacion_MPE
					join pe in _contexto.PrestacionEconomica_MPE
					on pi.CODPRESTACIONECONOMICA equals pe.CODPRESTACIONECONOMICA
					where pi.CODTIPODOCUMENTO == codTipoDocumento && pi.NUMDOCUMENTO == numeroDocumento
					&& (!soloPagadas || pe.CODESTADOPRESTACION == 44m)
					select pe).ToList();
		}

		public void ActualizarValorAcumuladoEmbargo(decimal codEmbargo, decimal valorAcumulado)
		{
			// When no embargo matches the code, nothing is changed or saved.
			var Embargo = SeleccionarEmbargo(codEmbargo);
			if (Embargo != null)
			{
				Embargo.VALORACUMULADO = valorAcumulado;
				Embargo.FECHAMODIFICACION = DateTime.Now;
				Embargo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
				_contexto.SaveChanges();
			}
		}

		public void AplicarDesembargo(decimal codEmbargo, IEnumerable<FendaNo.Modelo.FM.NovPeriodica_MFM> novPeriodicaLista, bool usarTransaccion = true)
		{
			if (usarTransaccion)
			{
				// Commit is reached only if the inner method returns without throwing; disposing
				// an uncommitted transaction rolls back every save made inside it.
				using (var tran = _contexto.Database.BeginTransaction())
				{
					AplicarDesembargoNoTrx(codEmbargo, novPeriodicaLista);
					tran.Commit();
				}
			}
			else
			{
				AplicarDesembargoNoTrx(codEmbargo, novPeriodicaLista);
			}
		}

		private void AplicarDesembargoNoTrx(decimal codEmbargo, IEnumerable<FendaNo.Modelo.FM.NovPeriodica_MFM> novPeriodicaLista)
		{
			// Taken once, so the embargo and all novelties share one modification time.
			DateTime ahoraDateTime = DateTime.Now;
			var Embargo = SeleccionarEmbargo(codEmbargo);
			if (Embargo != null)
			{
				Embargo.NUMERODESEMBARGO = Convert.ToString(999);
				Embargo.FECHADESEMBARGO = ahoraDateTime;
				Embargo.FECHAMODIFICACION = ahoraDateTime;
				Embargo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
				_contexto.SaveChanges();
			}
			// Novelties are processed even when the embargo was not found; each is reloaded by
			// code from the context and saved on its own.
			foreach (var item in novPeriodicaLista)
			{
				var NovedadPeriodica = _contexto.NovPeriodica_MFM.FirstOrDefault(x=>x.CODNOVPERIODICA==item.CODNOVPERIODICA);
				if(NovedadPeriodica != null)
				{
					NovedadPeriodica.ESTADO = Convert.ToString('H');
					NovedadPeriodica.FECHAMODIFICACION = ahoraDateTime;
					NovedadPeriodica.USUARIOMODIFICACION = Motor.Certificado.Usuario;
					_contexto.SaveChanges();
				}
			}
		}

		public void actualizarEstadoCesantias(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias)
		{
			var prestacionEconomica = _contexto.PrestacionEconomica_MPE.FirstOrDefault(x=>x.CODPRESTACIONECONOMICA==solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);
			// Only state 48 closes the open step (estado paso 1 becomes 2) and appends a new step
			// with paso 5.
			if(prestacionEconomica.CODESTADOPRESTACION == 48m)
			{
				var procesoPrestacion = _contexto.ProcesoPrestacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == prestacionEconomica.CODPRESTACIONECONOMICA &&x.CODESTADOPASO==1m);
				if(procesoPrestacion != null)
				{
					procesoPrestacion.CODESTADOPASO = 2m;
				}
				// The new key is the current maximum plus one, e.g. 120 gives 121.
				decimal consecutivoActual = _contexto.ProcesoPrestacion_MPE.Max(x => x.CODPROCESOPRESTACION);
				var nuevoProcesoPrestacion = new ProcesoPrestacion_MPE
				{
					CODPROCESOPRESTACION = ++consecutivoActual,
					CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA,
					CODPROCESOPASO = 5m,
					CODESTADOPASO = 1m,
					FECHA = DateTime.Now,
					USUARIO = Motor.Certificado.Usuario,
					CODESTADOPRESTACION = 47m,
				};
				_contexto.ProcesoPrestacion_MPE.Add(nuevoProcesoPrestacion);
			}
			// Beneficiary payment states move one step, 48 to 47 and 47 to 46, others unchanged;
			// the benefit becomes 47 only when at least one beneficiary row exists.
			if (prestacionEconomica.CODESTADOPRESTACION == 47m || prestacionEconomica.CODESTADOPRESTACION == 48m)
			{
				var beneficariosEducacion = _contexto.BeneficiarioEducacion.Where(x => x.CODPRESTACIONECONOMICA == prestacionEconomica.CODPRESTACIONECONOMICA).ToList();
				foreach (var item in beneficariosEducacion)
				{
					var beEducacion = _contexto.BeneficiarioEducacion.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == prestacionEconomica.CODPRESTACIONECONOMICA && x.CODBENEFICIARIOSOLICITUD==item.CODBENEFICIARIOSOLICITUD);
					if (beEducacion != null)
					{
						if (item.CODESTADOPAGO == 48m)
							beEducacion.CODESTADOPAGO = 47m;
						else if (item.CODESTADOPAGO == 47m)
							beEducacion.CODESTADOPAGO = 46m;
					}
					prestacionEconomica.CODESTADOPRESTACION = 47m;
				}
			}
			// One save persists the step changes, the new step row and the beneficiary states
			// together.
			_contexto.SaveChanges();
		}


		public void EliminarMensajeLiquidacion(decimal codPrestacionEconomica, decimal consecutivoDesde)
		{
			// Removes every message at or after consecutivoDesde, e.g. 3 removes 3, 4 and 5 and
			// keeps 1 and 2.
			var mensajeLiquidacion = _contexto.LiquidacionFactorMensaje_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CONSECUTIVO >= consecutivoDesde);
			if (mensajeLiquidacion != null)
			{
				_contexto.LiquidacionFactorMensaje_MPE.RemoveRange(mensajeLiquidacion);
				_contexto.SaveChanges();
			}
		}

		public void InsertarMensajeLiquidacion(decimal codPrestacionEconomica, decimal consecutivo, string mensaje)
		{
			var mensajeLiquidacion = new LiquidacionFactorMensaje_MPE
			{
				CODPRESTACIONECONOMICA = codPrestacionEconomica,
				CONSECUTIVO = consecutivo,
				MENSAJE = mensaje,
			};
			_contexto.LiquidacionFactorMensaje_MPE.Add(mensajeLiquidacion);
			_contexto.SaveChanges();
		}

		public CL.Modelo.Empresa_MPP cargarEmpresa()
		{
			// Returns the first row without any ordering, or null when the table is empty.
			return _contexto.Empresa_MPP
				.FirstOrDefault();
		}
	}
}
