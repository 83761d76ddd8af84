/*
 * Reads and writes pension and severance records tied to a benefit code, plus the manually entered
 * factors attached to a benefit, through the shared `_contexto`. Each update looks up the first
 * row whose CODPRESTACION matches, overwrites selected columns, and saves. When no row matches,
 * nothing is written and no error is raised, so callers cannot tell a miss from a success. The
 * factor methods list, fetch, insert and delete rows keyed by the pair of benefit code and factor
 * code, and the list joins in each factor's value from the factor table.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using FendaNo.Modelo.PE;
using FactorManualRef_M = EvbeLio.PE.Modelo.FactorManualRef_M;
using FactorManualRef_MPE = EvbeLio.PE.Modelo.FactorManualRef_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Stores the report's original file name, stored file name and path on the pension record;
        /// a missing record is ignored silently.
        /// </summary>
        public void ActualizarReporteCoutaParte(decimal codPrestacion, string nombreArchivoOriginal, string nombreArchivo, string ruta)
        {
            var modeloDB = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (modeloDB != null)
            {
                modeloDB.CPNOMARCHIVOORIGINAL = nombreArchivoOriginal;
                modeloDB.CPNOMBREARCHIVO = nombreArchivo;
                modeloDB.CPRUTA = ruta;

                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Passing null clears the stored prescription date, because the column is nullable.
        /// </summary>
        public void ActualizarFechaPrescripcion(decimal codPrestacion, DateTime? fechaPrescripcion)
        {
            var modeloDB = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (modeloDB != null)
            {
                modeloDB.FECHAPRESCRIPCIONOT = fechaPrescripcion;
                
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Only the status, effective, death, prescription, reference and work-capacity fields
        /// listed below are copied; any other value in `modelo`, including its own CODPRESTACION,
        /// is ignored, and the row is found by the `codPrestacion` argument.
        /// </summary>
        public void ActualizarPensionOT(decimal codPrestacion, PrestacionOTPen_MPE modelo)
        {
            var modeloDB = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (modeloDB != null)
            {
                modeloDB.FECHASTATUS = modelo.FECHASTATUS;
                modeloDB.FECHAEFECTIVIDAD = modelo.FECHAEFECTIVIDAD;
                modeloDB.FECHAFALLECIMIENTO = modelo.FECHAFALLECIMIENTO;
                modeloDB.FECHAPRESCRIPCIONOT = modelo.FECHAPRESCRIPCIONOT;

                modeloDB.FECHASTATUSREF = modelo.FECHASTATUSREF;
                modeloDB.VALORMESADASTATUSREF = modelo.VALORMESADASTATUSREF;
                modeloDB.FECHAEFECTIVIDADREF = modelo.FECHAEFECTIVIDADREF;
                modeloDB.VALORMESADAREF = modelo.VALORMESADAREF;
                modeloDB.FECHAPRESCRIPCIONREF = modelo.FECHAPRESCRIPCIONREF;

                modeloDB.PORCENTAJECAPACIDADLABORAL = modelo.PORCENTAJECAPACIDADLABORAL;
                modeloDB.FECHAESTRUCTURACION = modelo.FECHAESTRUCTURACION;
                modeloDB.FECHADICTAMEN = modelo.FECHADICTAMEN;
                modeloDB.PORCENTAJECAPACIDADLABREF = modelo.PORCENTAJECAPACIDADLABREF;
                modeloDB.FECHAESTRUCTURACIONREF = modelo.FECHAESTRUCTURACIONREF;
                modeloDB.FECHADICTAMENREF = modelo.FECHADICTAMENREF;

                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Matches on the reference code, not the row's own code, so this lists every pension
        /// record pointing at `codPrestacionRef`; the list is empty when none do.
        /// </summary>
        public List<PrestacionOTPen_MPE> PrestacionOTLista(decimal codPrestacionRef)
        {
            return _contexto.PrestacionOTPen_MPE.Where(x => x.CODPRESTACIONREF == codPrestacionRef).ToList();
        }

        /// <summary>
        /// Same find-copy-save pattern as the pension update: only the regime-change reason,
        /// partial regime, RP date range and initial/final dates, including the reference dates,
        /// are overwritten.
        /// </summary>
        public void ActualizarCesantiaOT(decimal codPrestacion, PrestacionOTCes_MPE modelo)
        {
            var modeloDB = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (modeloDB != null)
            {
                modeloDB.CODMOTIVOCAMREG = modelo.CODMOTIVOCAMREG;
                modeloDB.CODREGIMENPARCIAL = modelo.CODREGIMENPARCIAL;

                modeloDB.RPFECHADESDE = modelo.RPFECHADESDE;
                modeloDB.RPFECHAHASTA = modelo.RPFECHAHASTA;

                modeloDB.FECHAINICIAL = modelo.FECHAINICIAL;
                modeloDB.FECHAFINAL = modelo.FECHAFINAL;

                modeloDB.FECHAINICIALREF = modelo.FECHAINICIALREF;
                modeloDB.FECHAFINALREF = modelo.FECHAFINALREF;

                _contexto.SaveChanges();
            }
        }

        public List<FactorManualRef_M> SeleccionarFactorManualRefLista(decimal codPrestacion)
        {
            // Inner join: a manual factor with no matching CODFACTOR in PrestacionFactor_MPE is
            // left out of the result, and if two factor rows shared a code, the manual factor
            // would appear twice.
            return (from fm in _contexto.FactorManualRef_MPE
                    join f in _contexto.PrestacionFactor_MPE on fm.CODFACTOR equals f.CODFACTOR
                    where fm.CODPRESTACION == codPrestacion
                    select new FactorManualRef_M()
                    {
                        CodPrestacion = fm.CODPRESTACION,
                        CodFactor = fm.CODFACTOR,
                        Factor = f.FACTOR,
                        Valor = fm.VALOR
                    }).ToList();
        }

        /// <summary>
        /// Returns null when no row has this benefit-and-factor pair.
        /// </summary>
        public FactorManualRef_MPE SeleccionarFactorManualRef(decimal codPrestacion, string codFactor)
        {
            return _contexto.FactorManualRef_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODFACTOR == codFactor);
        }

        /// <summary>
        /// Saves immediately, so the new row is written by this call alone.
        /// </summary>
        public void InsertarFactorManualRef(FactorManualRef_MPE modelo)
        {
            _contexto.FactorManualRef_MPE.Add(modelo);

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Deleting a pair that does not exist does nothing and saves nothing.
        /// </summary>
        public void EliminarFactorManualRef(decimal codPrestacion, string codFactor)
        {
            var modeloDB = _contexto.FactorManualRef_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODFACTOR == codFactor);

            if (modeloDB != null)
            {
                _contexto.FactorManualRef_MPE.Remove(modeloDB);

                _contexto.SaveChanges();
            }
        }
    }
}
