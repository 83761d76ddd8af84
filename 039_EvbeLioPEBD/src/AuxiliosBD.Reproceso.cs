/*
 * Holds data-access methods for auxilios on the shared _contexto. The first moves a prestación
 * back into the Sustanciacion step after a payment rejection; the rest are plain lookups.
 * ActualizarAuxilioEstadoReproceso only stages its changes and commits them with one SaveChanges
 * at the end, while the lookups return materialized lists.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using System.Linq.Expressions;
using LinqKit;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using System.Linq.Dynamic.Core;
using EVROLIN.HG.Comun;
using System.Data.Entity;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using FendaNo.Modelo.PE;
using SolicitudAuxilio_M = EvbeLio.PE.Modelo.SolicitudAuxilio_M;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;

namespace EvbeLio.PE.BD
{
	/// <summary>
	/// EvbeLio.PE.BD.AuxiliosBD
	/// </summary>
	public partial class AuxiliosBD : BaseBD
	{
                /// <summary>
                /// Sets the prestación to the act-rejection state and relabels beneficiaries still
                /// in the applicant-rejection state. It then closes the open step by changing state
                /// 1 to 2 and appends a new in-process Sustanciacion step. If no auxilio matches,
                /// nothing is staged.
                /// </summary>
                public void ActualizarAuxilioEstadoReproceso(SolicitudAuxilio_M modelo)
                {
                    var auxilio = _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.Prestacion.CodPrestacion);
                    if (auxilio != null)
                    {
                        auxilio.CODESTADOPRESTACION = (decimal)EstadoPrestacionAuxilioEnum.SustanciacionRechazoPagoActo.Id;
                        var auxilioBeneficiarios = _contexto.AuxilioBeneficiario_MPE.Where(x => x.CODPRESTACION == auxilio.CODPRESTACION);
                        foreach (var beneficiario in auxilioBeneficiarios)
                        {
                            if (beneficiario.CODESTADOPAGO == (decimal)EstadoPrestacionAuxilioEnum.SustanciacionRechazoPagoSolicitante.Id)
                            {
                                beneficiario.CODESTADOPAGO = (decimal)EstadoPrestacionAuxilioEnum.SustanciacionRechazoPago.Id;
                            }
                        }
                        // Only the first step found in state 1 is closed; any others in that state
                        // keep it.
                        var proceso = _contexto.ProcesoPrestacionAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == auxilio.CODPRESTACION && x.CODESTADOPASO == 1);
                        if (proceso != null)
                            proceso.CODESTADOPASO = 2;

                        var procesoProximo = new ProcesoPrestacionAuxilio_MPE
                        {
                            CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion(),
                            CODPRESTACION = auxilio.CODPRESTACION,
                            CODPROCESOPASO = (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
                            CODESTADOPASO = (decimal)EstadoPasoAuxilioEnum.EnProceso.Id,
                            CODESTADOPRESTACION = (decimal)EstadoPrestacionAuxilioEnum.SustanciacionRechazoPagoActo.Id,
                            FECHACREA = DateTime.Now,
                            USUARIOCREA = Motor.Certificado.Usuario
                        };

                        _contexto.ProcesoPrestacionAuxilio_MPE.Add(procesoProximo);
                    }


                    // Runs even when no auxilio matched, so it also commits any other changes
                    // already tracked by the context.
                    _contexto.SaveChanges();
                }


		// gestionar empresa
		public Empresa_MPP cargarEmpresa()
		{
			// There is no ordering, so with several rows the one returned is not fixed by this
			// query; an empty table gives null.
			return _contexto.Empresa_MPP.FirstOrDefault();
		}
                public List<AuxilioAsignacionDet_MPE> ObtenerListaAsignaciones(List<decimal> codPrestaciones)
                {
                    // Contains becomes a SQL IN filter, so an empty list gives an empty result.
                    return _contexto.AuxilioAsignacionDet_MPE.Where(x => codPrestaciones.Contains(x.CODPRESTACION)).ToList();
                }
                public List<Usuario_MH> ListaUsuariosSED(List<string> usuarios)
                {
                    // Matches exact usernames; names with no row are simply absent from the
                    // result.
                    var query = _contexto.Usuario_MH.Where(x => usuarios.Contains(x.USUARIO)).ToList();
                    return query;
                }
                public List<EstadoPrestacionAuxilio_MPE> ObtenerListaEstadoPrestacionAuxilio()
                {
                    // Loads the whole state catalogue in one query.
                    return _contexto.EstadoPrestacionAuxilio_MPE.ToList();
                }
	}
}
