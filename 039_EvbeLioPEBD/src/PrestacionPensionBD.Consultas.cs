/*
 * Query and update methods over the shared context `_contexto` for pension benefits, their private
 * fund periods, beneficiaries, employees, links and member records. Most methods run one LINQ
 * query and return either the matching rows or the first match, which is null when nothing
 * matches. Only ActualizarPorcentaje writes: it changes one beneficiary and saves at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.BD.Contexto;
using System.Data.Entity;
using EvbeLio.FM.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using PensionPorcentajeControl_MPE = FendaNo.Modelo.PE.TO.PensionPorcentajeControl_MPE_TO;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionPensionBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Each private fund period of the benefit is returned with its fund name, through an inner
        /// join, so a period whose fund code has no row in FondoPrivado_MPE is left out.
        /// </summary>
        public List<HistoriaFondoPrivado_M> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            // When fechaDesde is given, only periods ending strictly after it are kept: with
            // fechaDesde of 2020-01-01, a period ending that same day is dropped. With no date,
            // every period of the benefit is returned.
            var datos = (from pf in _contexto.PensionFondoPrivado_MPE
                         join f in _contexto.FondoPrivado_MPE
                             on pf.CODFONDOPRIVADO equals f.CODFONDOPRIVADO
                         where pf.CODPRESTACION == codPrestacion
                            && (!fechaDesde.HasValue || pf.FECHAFIN > fechaDesde)
                         select new HistoriaFondoPrivado_M
                         {
                             // The projection is built inside the query, so these fields are read
                             // in the same database round trip as the join.
                             CodPensionFondoPrivado = pf.CODPENSIONFONDOPRIVADO,
                             CodPrestacion = pf.CODPRESTACION,
                             CodFondoPrivado = pf.CODFONDOPRIVADO,
                             FechaIni = pf.FECHAINI,
                             FechaFin = pf.FECHAFIN,
                             Dias = pf.DIAS,
                             FondoPrivado = f.FONDOPRIVADO,
                             // Semanas: HistoriaFondoPrivado_M la deriva de Dias
                             Salario = pf.SALARIO,
                             DiasDivididos = pf.DIASDIVIDIDOS
                         }).ToList();

            return datos;
        }

        public List<FondoPrivado_MPE> CargarFondosPrivados()
        {
            // The whole fund table is loaded, with no filter.
            var datos = _contexto.FondoPrivado_MPE.ToList();
            return datos;
        }

        /// <summary>
        /// Obtiene datos de pensión fondo privado para una pensión
        /// </summary>        
        public List<PensionFondoPrivado_MPE> CargarPensionFondosPrivados(decimal codPrestacion)
        {
            // Unlike CargarHistoriaFondosPrivados, these are the raw entities, with no join and no
            // date filter.
            var datos = _contexto.PensionFondoPrivado_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            return datos;
        }

        public Empleado_MPP SeleccionarEmpleado(decimal codEmpleado)
        {
            // Null when no employee has this code.
            var datos = _contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
            return datos;
        }

        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion)
        {
            var datos = _contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
            return datos;
        }

        public List<PensionTipoCondicion_MPE> SeleccionarPensionTipoCondicion()
        {
            // Every condition type is returned, while SeleccionarPensionTipoCondicion2 below keeps
            // only rows whose ACTIVO is "S".
            var datos = _contexto.PensionTipoCondicion_MPE.ToList();
            return datos;
        }

        public List<PensionTipoCondicion2_MPE> SeleccionarPensionTipoCondicion2()
        {
            var datos = _contexto.PensionTipoCondicion2_MPE.Where(x => x.ACTIVO == "S").ToList();                    
            return datos;
        }

        /// <summary>
        /// Lista los beneficiarios para seleccionar
        /// </summary>        
        public List<PensionBeneficiario> SeleccionarBeneficiarioLista(decimal codPrestacion, bool filtrarTieneDerecho = false)
        {
            // The benefit filter runs in the database; the entitlement filter below then runs in
            // memory on the loaded list.
            var datos = _contexto.PensionBeneficiario.Where(x => x.CODPRESTACION == codPrestacion).ToList();

            if (filtrarTieneDerecho && datos != null && datos.Any())
                datos = datos.Where(x => x.NOTIENEDERECHO != "S").ToList();

            return datos;
        }

        /// <summary>
        /// Obtiene datos de la pensión beneficiario filtrando por código
        /// </summary>        
        public PensionBeneficiario SeleccionarPensionBeneficiario(decimal codPensionBeneficiario)
        {
            var datos = _contexto.PensionBeneficiario.FirstOrDefault(x => x.CODPENSIONBENEFICIARIO == codPensionBeneficiario);
            return datos;
        }

        /// <summary>
        /// Lista de % de pensión para cada tipo de control
        /// </summary>        
        public List<PensionPorcentajeControl_MPE> SeleccionarPensionPorcentajeControlLista()
        {
            var datos = _contexto.PensionPorcentajeControl_MPE.ToList();
            return datos;
        }

        public void ActualizarPorcentaje(decimal codPensionBeneficiario, decimal? porcentaje)
        {
            // When no beneficiary has this code, the method returns without saving or reporting
            // anything.
            var datos = _contexto.PensionBeneficiario.FirstOrDefault(x => x.CODPENSIONBENEFICIARIO == codPensionBeneficiario);
            if (datos != null)
            {
                // A null porcentaje clears the stored payment percentage.
                datos.PORCENTAJEPAGO = porcentaje;
                // SaveChanges commits every pending change tracked by the context, not only this
                // field.
                _contexto.SaveChanges();
            }
        }


        public Afiliado_MFM SeleccionarAfiliadoActivo(decimal codTipoDocumento, string numeroDocumento)
        {
            // Active here means ACTIVO equal to "1". If several active rows share the document, no
            // order is set, so which one is returned is not fixed.
            var datos = _contexto.Afiliado_MFM.
                        FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento 
                                            && x.NUMERODOCUMENTO == numeroDocumento && x.ACTIVO == "1");
            return datos;
        }

        public Afiliado_MFM SeleccionarUltimaAfiliacion(decimal codTipoDocumento, string numeroDocumento)
        {
            // Sorted descending by CODAFILIADO, so this returns the latest membership for the
            // document. Returns null when the person has none.
            var datos = _contexto.Afiliado_MFM
                        .Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento)
                        .OrderByDescending(x => x.CODAFILIADO)

                        .ToList()
                        .FirstOrDefault();
            // ToList loads every matching row into memory before the first one is taken.
            return datos;
        }
    }
}
