/*
 * Data access for pension "cuotas partes" (share-of-pension records), their history codes,
 * private-fund pension rows and prestacion observations, all through the shared `_contexto`
 * inherited from BaseBD. Most methods look up a row by its decimal key codes, change or add it,
 * and call SaveChanges on the spot, so each public call persists its own work. New keys for
 * several tables are generated here as the current maximum plus one. Status updates can also
 * record an observation through a separate PrestacionBD built on the same Motor.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
	public partial class PrestacionPensionBD : BaseBD
	{
		/// <summary>
		/// Next history code is the highest CODCUOTASPARTESPENSION plus one, or 1 on an empty
		/// table. For example, a maximum of 41 gives 42. The Any check is needed because Max over
		/// an empty sequence of non-nullable decimal throws.
		/// </summary>
		private decimal ObtenerConsecutivoCuotaParteHistorico()
		{
			decimal num = 0m;
			if (_contexto.CuotasPartesPension_H_MPE.Any())
			{
				num = _contexto.CuotasPartesPension_H_MPE.Max((CuotasPartesPension_H_MPE x) => x.CODCUOTASPARTESPENSION);
			}
			return num + 1m;
		}

		public void ActualizarUsuarioAsignado(decimal codPrestacion, string usuario)
		{
			// When no prestacion has this code, nothing is changed or saved.
			PrestacionPension_MPE prestacionPension_MPE = _contexto.PrestacionPension_MPE.FirstOrDefault((PrestacionPension_MPE x) => x.CODPRESTACION == codPrestacion);
			if (prestacionPension_MPE != null)
			{
				prestacionPension_MPE.USUARIOASIGNADO = usuario;
				_contexto.SaveChanges();
			}
		}

		public decimal? CargarCuotasPartesTotales(decimal codPrestacion, string factor)
		{
			// Matches on both the prestacion and the factor code, and returns null when no detail
			// row matches.
			PrestacionLiquidacionDet_MPE prestacionLiquidacionDet_MPE = _contexto.PrestacionLiquidacionDet_MPE.FirstOrDefault((PrestacionLiquidacionDet_MPE x) => x.CODPRESTACION == codPrestacion && x.CODFACTOR == factor);
			return prestacionLiquidacionDet_MPE?.VALOR;
		}

		public void ActualizarCoutaParte(CuotasPartesPension_MPE registro)
		{
			// Expects a row for registro's fund and prestacion to exist. Only ESTADO and
			// OBSERVACION are copied onto it, and every other field of registro is ignored.
			CuotasPartesPension_MPE cuotasPartesPension_MPE = ObtenerCuotasPartesPension(registro.CODFONDO, registro.CODPRESTACION);
			cuotasPartesPension_MPE.ESTADO = registro.ESTADO;
			cuotasPartesPension_MPE.OBSERVACION = registro.OBSERVACION;
			_contexto.SaveChanges();
		}

		public void InsertarCoutaParte(CuotasPartesPension_MPE modelo)
		{
			_contexto.CuotasPartesPension_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		public CuotasPartesPension_MPE ObtenerCuotasPartesPension(decimal codFondo, decimal codPrestacion)
		{
			return _contexto.CuotasPartesPension_MPE.FirstOrDefault((CuotasPartesPension_MPE x) => x.CODFONDO == codFondo && x.CODPRESTACION == codPrestacion);
		}

		/// <summary>
		/// Unlike the two-key overload, this returns every fund's row for the prestacion, or an
		/// empty list.
		/// </summary>
		public List<CuotasPartesPension_MPE> ObtenerCuotasPartesPension(decimal codPrestacion)
		{
			return _contexto.CuotasPartesPension_MPE.Where((CuotasPartesPension_MPE x) => x.CODPRESTACION == codPrestacion).ToList();
		}

		public bool ExisteCuotasPartesPension(decimal codFondo, decimal codPrestacion)
		{
			return _contexto.CuotasPartesPension_MPE.Any((CuotasPartesPension_MPE x) => x.CODFONDO == codFondo && x.CODPRESTACION == codPrestacion);
		}

		public bool ExisteCuotasPartesPension(decimal codPrestacion)
		{
			return _contexto.CuotasPartesPension_MPE.Any((CuotasPartesPension_MPE x) => x.CODPRESTACION == codPrestacion);
		}

		public void GuardarPensionFondoPrivado(PensionFondoPrivado_MPE modelo)
		{
			decimal num = 0m;
			if (_contexto.PensionFondoPrivado_MPE.Any())
			{
				// With no rows, num stays 0 and the first record gets code 1.
				num = _contexto.PensionFondoPrivado_MPE.Max((PensionFondoPrivado_MPE x) => x.CODPENSIONFONDOPRIVADO);
			}
			// The pre-increment writes max plus one into the model before it is added.
			modelo.CODPENSIONFONDOPRIVADO = ++num;
			_contexto.PensionFondoPrivado_MPE.Add(modelo);
			_contexto.SaveChanges();
		}

		public void ActualizarCodPeticionCuotasPartes(decimal codPrestacion, decimal codPeticion)
		{
			// Updates only the cuotas partes petition code, and does nothing when the prestacion
			// is absent.
			PrestacionPension_MPE prestacionPension_MPE = _contexto.PrestacionPension_MPE.FirstOrDefault((PrestacionPension_MPE x) => x.CODPRESTACION == codPrestacion);
			if (prestacionPension_MPE != null)
			{
				prestacionPension_MPE.CODPETICIONCP = codPeticion;
				_contexto.SaveChanges();
			}
		}

		public void ActualizarSolicitudCoutaParte(decimal codPrestacion, decimal estado, string observacionCuotaParte)
		{
			ActualizarPensionCuotaParte(codPrestacion, estado, observacionCuotaParte);
		}

		/// <summary>
		/// Uses the same max-plus-one rule as the history consecutive, returning 1 on an empty
		/// table.
		/// </summary>
		private decimal ObtenerConsecutivoProcesoPrestacion()
		{
			decimal num = 0m;
			if (_contexto.ProcesoPrestacionPension_MPE.Any())
			{
				num = _contexto.ProcesoPrestacionPension_MPE.Max((ProcesoPrestacionPension_MPE x) => x.CODPROCESOPRESTACIONPENSION);
			}
			return num + 1m;
		}

		private void ActualizarPensionCuotaParte(decimal codPrestacion, decimal estado, string observacionCuotaParte)
		{
			PrestacionPension_MPE prestacionPension_MPE = _contexto.PrestacionPension_MPE.FirstOrDefault((PrestacionPension_MPE x) => x.CODPRESTACION == codPrestacion);
			// An observation is written only when estado is 3 and the text is not blank. It goes
			// through a separate PrestacionBD that shares this Motor and is disposed right after.
			if (estado == 3m && !string.IsNullOrWhiteSpace(observacionCuotaParte))
			{
				using (PrestacionBD prestacionBD = new PrestacionBD(this.Motor))
				{
					prestacionBD.InsertarObservacion(codPrestacion, observacionCuotaParte, null);
				}
			}
			// Saves this context whether or not an observation was inserted.
			_contexto.SaveChanges();
		}

		public void InsertarPrestacionObservacion(decimal codPrestacion, string observacion)
		{
			// Observation codes are numbered per prestacion, not across the whole table. If a
			// prestacion already has codes 1 and 2, the next is 3, and a prestacion with no
			// observations starts at 1.
			decimal num = 1m;
			if (_contexto.PrestacionDocObs_MPE.Any((PrestacionDocObs_MPE x) => x.CODPRESTACION == codPrestacion))
			{
				num = _contexto.PrestacionDocObs_MPE.Where((PrestacionDocObs_MPE x) => x.CODPRESTACION == codPrestacion).Max((PrestacionDocObs_MPE x) => x.CODPRESTACIONDOCOBS) + 1m;
			}
			PrestacionDocObs_MPE item = new PrestacionDocObs_MPE
			{
				CODPRESTACION = codPrestacion,
				CODPRESTACIONDOCOBS = num,
				OBSERVACIONES = observacion,
				USUARIO = base.Motor.Certificado.Usuario,
				FECHA = DateTime.Now
			};
			_contexto.PrestacionDocObs_MPE.Add(item);
			_contexto.SaveChanges();
		}

		public void EliminarPensionFondoPrivado(decimal codPensionFondoPrivado)
		{
			PensionFondoPrivado_MPE pensionFondoPrivado_MPE = _contexto.PensionFondoPrivado_MPE.FirstOrDefault((PensionFondoPrivado_MPE x) => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
			if (pensionFondoPrivado_MPE != null)
			{
				_contexto.PensionFondoPrivado_MPE.Remove(pensionFondoPrivado_MPE);
				_contexto.SaveChanges();
			}
		}

		/// <summary>
		/// Returns the removed entity, or null when no row had that code, so callers can tell
		/// whether anything was deleted.
		/// </summary>
		public PensionFondoPrivado_MPE EliminarPrestacionPensionFondoPrivado(decimal codPensionFondoPrivado)
		{
			PensionFondoPrivado_MPE pensionFondoPrivado_MPE = _contexto.PensionFondoPrivado_MPE.FirstOrDefault((PensionFondoPrivado_MPE x) => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
			if (pensionFondoPrivado_MPE != null)
			{
				_contexto.PensionFondoPrivado_MPE.Remove(pensionFondoPrivado_MPE);
				_contexto.SaveChanges();
			}
			return pensionFondoPrivado_MPE;
		}
	}
}
