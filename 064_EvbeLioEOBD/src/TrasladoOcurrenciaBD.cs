/*
 * Reads and updates the records used when an occurrence is moved to another dependency on a given
 * transfer date. It lists a dependency's posts with their occurrences, finds occurrence history
 * and employee linkage details still in force on the transfer date, and inserts or closes linkage
 * detail rows. It also answers lookups for frequency periods and dependency names and codes, and
 * passes cost-center checks to CentroCostoBD. Most methods open their own short-lived context from
 * Motor and dispose it before returning. ExisteCargoDependencia and Seleccionar instead query one
 * lazily created context that the instance keeps for its whole life.
 */
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Every query goes through a BDContextoTrasladoOcurrencia built from the Motor handed to the
    /// base class.
    /// </summary>
    public  class TrasladoOcurrenciaBD : BaseBD
    {
        public TrasladoOcurrenciaBD(Motor Motor) : base(Motor) { }

        #region Contexto_BD
        /// <summary>
        /// Backing store for the shared context; stays null until BDContexto is first read.
        /// </summary>
        private EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia _BDContexto { get; set; }
        /// <summary>
        /// Creates the context on first access and returns that same instance afterwards, so
        /// entities read through it stay attached to it across calls on this object.
        /// </summary>
        private EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia BDContexto
        {
            get
            {
                if (_BDContexto == null) _BDContexto = new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor);
                return _BDContexto;
            }
        }
        #endregion Contexto_BD




        /// <summary>
        /// Posts of the department with each of their occurrences (a post with no occurrence comes once, with
        /// CODOCURRENCIA null), with the post and plant-type names; NivelHabilitado starts true.
        /// </summary>
        public List<Cargo_VEO> Cargos(string CodDependencia)
        {
            using (EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia BDContexto = new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor))
            {
                // The inner join to CargoEmpresa_MPP drops any post without a matching company
                // post; the occurrence and plant-type joins are left joins via DefaultIfEmpty, so
                // those rows survive with null fields.
                return (from CD in BDContexto.CargoDependencia_MEO
                        join CE in BDContexto.CargoEmpresa_MPP on CD.CODCARGOEMPRESA equals CE.CODCARGOEMPRESA
                        join O in BDContexto.CargoDepOcurrencia_MEO on new { CD.CODDEPENDENCIA, CD.CODCARGOEMPRESA, CD.CONSECUTIVO } equals new { O.CODDEPENDENCIA, O.CODCARGOEMPRESA, O.CONSECUTIVO } into Ocurrencias
                        from O in Ocurrencias.DefaultIfEmpty()
                        join PV in BDContexto.PlantaViabilizadaTipo_MH on O.CODPLANTAVIABILIZADATIPO equals PV.CODPLANTAVIABILIZADATIPO into Plantas
                        from PV in Plantas.DefaultIfEmpty()
                        where CD.CODDEPENDENCIA == CodDependencia
                        orderby CD.CODCARGOEMPRESA, CD.CONSECUTIVO, O.CODOCURRENCIA
                        select new Cargo_VEO
                        {
                            CODDEPENDENCIA = CD.CODDEPENDENCIA,
                            CODCARGOEMPRESA = CD.CODCARGOEMPRESA,
                            CONSECUTIVO = CD.CONSECUTIVO,
                            OCURRENCIACARGO = CD.OCURRENCIACARGO,
                            CODDEDICACIONLABORAL = CD.CODDEDICACIONLABORAL,
                            FECHAINI = CD.FECHAINI,
                            FECHAFIN = CD.FECHAFIN,
                            OBS = CD.OBS,
                            CODACTOADMINISTRATIVO = CD.CODACTOADMINISTRATIVO,
                            ACTOADMINISTRATIVOFECHA = CD.ACTOADMINISTRATIVOFECHA,
                            ACTOADMINISTRATIVONUMERO = CD.ACTOADMINISTRATIVONUMERO,
                            CODOCURRENCIA = (decimal?)O.CODOCURRENCIA,
                            CODPLANTAVIABILIZADATIPO = O.CODPLANTAVIABILIZADATIPO,
                            CODTURNO = O.CODTURNO,
                            CODNIVELDICTA = O.CODNIVELDICTA,
                            CODPROYECTO = O.CODPROYECTO,
                            GRADO = O.GRADO,
                            CODFUNCION = O.CODFUNCION,
                            PERFIL = O.PERFIL,
                            ESRESERVA = O.ESRESERVA,
                            CODEMPLEADORESERVA = O.CODEMPLEADORESERVA,
                            FECHARESERVA = O.FECHARESERVA,
                            ESELIMINADA = O.ESELIMINADA,
                            CARGOEMPRESA = CE.CARGOEMPRESA,
                            PLANTAVIABILIZADATIPO = PV.PLANTAVIABILIZADATIPO,
                            NivelHabilitado = true
                        }).ToList();
            }
        }

        public decimal ExisteCargoDependencia(string CODDEPENDENCIA, string CODCARGOEMPRESA, decimal CONSECUTIVO)
        {
            // Counts rows with the full three-part key (dependency, company post, consecutive) on
            // the shared context; 0 means the post is not assigned to that dependency.
            decimal pCuenta = this.BDContexto.CargoDependencia_MEO.Where(x =>
                                                        x.CODDEPENDENCIA == CODDEPENDENCIA &&
                                                        x.CODCARGOEMPRESA == CODCARGOEMPRESA &&
                                                        x.CONSECUTIVO == CONSECUTIVO).Count();



            return pCuenta;
        }

        public List<OcurrenciaHistoriaDetalle_VUEO> SeleccionarNumvinculacion(decimal Ocurrencia, DateTime FechaTraslado)
        {
            using (EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia BDContexto = new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor))
            {
                // Keeps history rows of the given occurrence that are still open on the transfer
                // date: no end date, or an end date on or after it. A row ending the day before
                // the transfer is dropped; one ending on the transfer day is kept. A zero or
                // negative Ocurrencia yields an empty list because of the CODOCURRENCIA > 0 test.
                List<OcurrenciaHistoriaDetalle_VUEO> pListaOHD = BDContexto.OcurrenciaHistoriaDetalle_VUEO.Where(OH =>
                                              OH.CODOCURRENCIA == Ocurrencia &&
                                              OH.CODOCURRENCIA > 0 &&
                                              ((OH.FECHAFIN != null && FechaTraslado <= OH.FECHAFIN) || OH.FECHAFIN == null))
                                             .OrderBy(OH=>OH.FECHA)
                                             .Select(OH => new
                                             {
                                                 OH.CODOCURRENCIA,
                                                 OH.CICLO,
                                                 OH.CODESTADOOCURRENCIA,
                                                 OH.FECHAINI,
                                                 OH.FECHAFIN,
                                                 OH.CODORIGENOCURRENCIA,
                                                 OH.NUMVINCULACION,
                                                 OH.LLAVE,
                                                 OH.FECHA,
                                                 OH.USUARIO,
                                                 OH.CODOCURRENCIAANTERIOR,
                                                 OH.LLAVEREF,
                                                 OH.ORIGENOCURRENCIA,
                                                 OH.ESTADOOCURRENCIA,
                                                 OH.CODEMPLEADO,
                                                 OH.EMPLEADO,
                                                 OH.NOVEDAD,
                                                 OH.OBSERVACION
                                             })
                                             .ToList()
                                             .Select(x => new OcurrenciaHistoriaDetalle_VUEO
                                             {
                                                 CODOCURRENCIA = x.CODOCURRENCIA,
                                                 CICLO = x.CICLO,
                                                 CODESTADOOCURRENCIA = x.CODESTADOOCURRENCIA,
                                                 FECHAINI = x.FECHAINI,
                                                 FECHAFIN = x.FECHAFIN,
                                                 CODORIGENOCURRENCIA = x.CODORIGENOCURRENCIA,
                                                 NUMVINCULACION = x.NUMVINCULACION,
                                                 LLAVE = x.LLAVE,
                                                 FECHA = x.FECHA,
                                                 USUARIO = x.USUARIO,
                                                 CODOCURRENCIAANTERIOR = x.CODOCURRENCIAANTERIOR,
                                                 LLAVEREF = x.LLAVEREF,
                                                 ORIGENOCURRENCIA = x.ORIGENOCURRENCIA,
                                                 ESTADOOCURRENCIA = x.ESTADOOCURRENCIA,
                                                 CODEMPLEADO = x.CODEMPLEADO,
                                                 EMPLEADO = x.EMPLEADO,
                                                 NOVEDAD = x.NOVEDAD,
                                                 OBSERVACION = x.OBSERVACION

                                             }).ToList();
                // Sorts the copied rows by FECHA again in memory before returning them.
                return pListaOHD.OrderBy(r => r.FECHA).ToList();
            }
        }

        public List<VinculacionDet_MPP> Seleccionar(decimal CodEmpleado, DateTime FechaTraslado, string DependenciaDestino, decimal CodOcurrencia)
        {
            using (new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor))
            {
                // Joins each linkage to its detail rows on employee and linkage number, reading
                // through the shared lazily created context.
                var pListaVinculaciones = BDContexto.Vinculacion_MPP
                                            .Join(
                                                                BDContexto.VinculacionDet_MPP,
                                                                v => new {v.CODEMPLEADO, v.NUMVINCULACION},
                                                               vd => new {vd.CODEMPLEADO, vd.NUMVINCULACION},
                                                               (v, vd) => new {v, vd})
                                                .Where(j => 
                                                        j.v.CODEMPLEADO == CodEmpleado && 
                                                        j.vd.FECHAINI != null && 
                                                        ((j.vd.FECHAFIN != null && FechaTraslado <= j.vd.FECHAFIN) ||
                                                         (j.vd.FECHAFIN == null && (j.v.RETIROFECHA != null ? FechaTraslado <= j.v.RETIROFECHA : j.v.RETIROFECHA == null))) && 
                                                        ((j.vd.CODDEPENDENCIAENCARGO == DependenciaDestino && j.vd.CODOCURRENCIAREF == CodOcurrencia) ||
                                                         (j.vd.CODDEPENDENCIA == DependenciaDestino && (j.vd.CODOCURRENCIA == CodOcurrencia || j.vd.CODOCURRENCIAREF == CodOcurrencia))))
                                                .Select(j => j.vd)
                                                .OrderBy(x => x.FECHAINI)
                                                .ToList();
                return pListaVinculaciones;
            }
        }

        public List<VinculacionDet_MPP> SeleccionarVinculacion(decimal NumVinculacion, decimal VinculacionDet, DateTime FechaTraslado)
        {
            using (EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia BDContexto = new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor))
            {
                // Keeps details of the linkage that have a start date and are not already finished
                // when the transfer happens: the transfer falls inside the start–end range, the
                // detail starts on or after the transfer, or it has no end date. A detail that
                // ended before the transfer date is the only dated case excluded.
                List<VinculacionDet_MPP> pLista = BDContexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == NumVinculacion &&
                                                x.FECHAINI != null &&
                                                ((FechaTraslado >= x.FECHAINI && FechaTraslado <= x.FECHAFIN) ||
                                                x.FECHAINI >= FechaTraslado ||
                                                x.FECHAFIN == null)).ToList();

                return pLista;
            }
        }

        public void Insertar(VinculacionDet_MPP Modelo)
        {
            using (EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia BDContexto = new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor))
            {
                // Adds the detail and saves at once in a fresh context; any validation or database
                // error surfaces from SaveChanges and the new row is not stored.
                BDContexto.VinculacionDet_MPP.Add(Modelo);
                BDContexto.SaveChanges();
            }
        }

        public void ActualizarDetalleHistoricoEnTiempo(decimal NumVinculacion, decimal VinculacionDet, decimal TipoReg, string FechaFin = "")
        {
            using (EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia BDContexto = new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor))
            {
                VinculacionDet_MPP modelo = new VinculacionDet_MPP();
                // The row identified by linkage number and detail number must exist:
                // FirstOrDefault gives null when it does not, and the assignments below then throw
                // NullReferenceException.
                modelo = BDContexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == NumVinculacion && x.VINCULACIONDET == VinculacionDet).FirstOrDefault();

                // The default or a whitespace FechaFin clears both start and end dates, so the
                // detail no longer satisfies the start-date tests in Seleccionar and
                // SeleccionarVinculacion.
                if(String.IsNullOrWhiteSpace(FechaFin))
                {
                    modelo.FECHAINI = null;
                    modelo.FECHAFIN = null;
                }
                else
                {
                    // Convert.ToDateTime parses with the current culture and throws
                    // FormatException when the text is not a date; only the end date changes here.
                    modelo.FECHAFIN = Convert.ToDateTime(FechaFin);
                }

                // The modification stamp uses local server time.
                modelo.FECHAMODIFICACION = DateTime.Now;

                // Only a record type of 2 is rewritten, to 1; any other TipoReg leaves TIPOREG as
                // it was.
                if (TipoReg == 2) modelo.TIPOREG = 1;

                // The row was loaded and tracked by this same context, so SaveChanges writes the
                // changed fields without an explicit update call.
                BDContexto.SaveChanges();
            }
        }


        public DateTime FechaFrecuencia(decimal CodFrecuencia)
        {
            using (EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia BDContexto = new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor))
            {
                // Returns the start date of the first matching frequency; with no match
                // FirstOrDefault yields DateTime.MinValue, not an error.
                DateTime pFecha = BDContexto.Frecuencia_MCL.Where(x => x.CODFRECUENCIA == CodFrecuencia).Select(x => x.FECHAINI).FirstOrDefault();
                return pFecha;
            }


        }

        public bool Frecuencia(decimal CodFrecuencia, DateTime FechaTraslado)
        {
            using (EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia BDContexto = new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor))
            {
                // True when at least one row of that frequency ends on or after the transfer date,
                // inclusive of the end day.
                decimal pFrec = BDContexto.Frecuencia_MCL.Where(x => x.CODFRECUENCIA == CodFrecuencia && FechaTraslado <= x.FECHAFIN).Count();
                if (pFrec > 0)
                    return true;
                else
                    return false;
            }


        }

        public string CiudadDependencia(string CodDependencia)
        {
            using (EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia BDContexto = new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor))
            {
                // Returns five characters of the alternate code starting at zero-based index 2
                // (for an alternate code ABCDEFGHI that gives CDEFG), or null when the dependency
                // does not exist.
                var pDependencia = BDContexto.Dependencia_MEO.Where(x => x.CODDEPENDENCIA == CodDependencia)
                    .Select(x => x.CODALTERNO.Substring(2, 5)).FirstOrDefault();

                return pDependencia;
            }
        }

        public string DependenciaDescripcion(string CodDependencia)
        {
            using (EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia BDContexto = new EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia(this.Motor))
            {
                // Returns the dependency's description, or null when no dependency has that code.
                var pDependencia = BDContexto.Dependencia_MEO.Where(x => x.CODDEPENDENCIA == CodDependencia) 
                                    .Select(x => x.DEPENDENCIA).FirstOrDefault();

                return pDependencia;
            }
        }

        public bool CentroCostoValidar(string CodCentroCosto)
        {
            string pMsgError;
            // CentroCostoBD is disposed as soon as the message is obtained; the result is decided
            // afterwards.
            using (EvbeLio.PP.BD.CentroCostoBD pBD = new PP.BD.CentroCostoBD(this.Motor))
            {
                pMsgError = pBD.ValidaCentroCosto(CodCentroCosto); 
            }

            // Returns true whenever ValidaCentroCosto gives anything but the empty string, a null
            // result included; only an empty string gives false.
            if (pMsgError != "") return true;
            return false;
        }


    }
}
