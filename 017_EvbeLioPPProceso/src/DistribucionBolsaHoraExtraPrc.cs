/*
 * Maintains overtime-hours bag distributions for employee linkages: filter lists, subtype lookups,
 * validated insert and update, and deletion by id or by linkage detail.
 * RegistroDistribucionHorasExtras derives a distribution from a linkage detail. It reads the
 * detail and a related detail, then checks a configured novedad list and whether overtime is
 * configured for the detail's labor situation. The business days in the related detail's period
 * must lie between one and a configured cap. The schema's hours per day give the amount, and
 * Insertar stores it after ValidarInsertar. Read-only lookups share one BD object created in the
 * constructor; writes open a fresh one per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PP.Modelo;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;
using EvbeLio.FM.BD;
using ClasesGeneralesBD = EvbeLio.PP.BD.ClasesGeneralesBD;

namespace EvbeLio.PP.Proceso
{
    public class DistribucionBolsaHoraExtraPrc : BasePrc
    {
        /// <summary>
        /// Created once per instance and shared by the filter, subtype and edit-loading reads;
        /// write methods use their own short-lived BD objects instead.
        /// </summary>
        private DistribucionBolsaHoraExtraBD _distribucionBolsaHoraExtraBD;

        public DistribucionBolsaHoraExtraPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _distribucionBolsaHoraExtraBD = new DistribucionBolsaHoraExtraBD(Motor);
        }
        /// <summary>
        /// Fills Lista on the caller's filter object and returns that same object.
        /// </summary>
        public FiltroDistribucionBolsaHoraExtraViewModel CargarFiltro(FiltroDistribucionBolsaHoraExtraViewModel filtro)
        {
         
            filtro.Lista = CargarListaFiltro(filtro);
            return filtro;
        }

        private List<FiltroItemDistribucionBolsaHoraExtra> CargarListaFiltro(FiltroDistribucionBolsaHoraExtraViewModel filtro)
        {
            return _distribucionBolsaHoraExtraBD.CargarFiltroDistribucionBolsaHoraExtra(filtro);
        }
        public async Task<List<SubTipoBolsaHoraExtra_MPP>> ObtenerSubTipoHoraAsync(decimal? codTipoHora) {
           
            return  await _distribucionBolsaHoraExtraBD.ObtenerSubTipoHoraAsync(codTipoHora);
        }
        public List<SubTipoBolsaHoraExtra_MPP> ObtenerSubTipoHora(decimal? codTipoHora)
        {

            return _distribucionBolsaHoraExtraBD.ObtenerSubTipoHora(codTipoHora);
        }
        /// <summary>
        /// Throws from ValidarInsertar before touching the database, so an invalid model is never
        /// written; on success the input instance is returned as is.
        /// </summary>
        public NuevoDistribucionBolsaHoraExtraViewModel Insertar(NuevoDistribucionBolsaHoraExtraViewModel nuevoDistribucionBolsaHoraExtraViewModel)
        {
            ValidarInsertar(nuevoDistribucionBolsaHoraExtraViewModel);
            using (DistribucionBolsaHoraExtraBD distribucionBolsaHoraExtraBD = new DistribucionBolsaHoraExtraBD(Motor))
            {
                distribucionBolsaHoraExtraBD.Insertar(nuevoDistribucionBolsaHoraExtraViewModel);
            }
            return nuevoDistribucionBolsaHoraExtraViewModel;
        }

        /// <summary>
        /// Checks run in order and the first failure throws ApplicationException, so only one
        /// message is reported per call. Type and subtype must be non-zero, description and
        /// dependency non-blank, both dates set, and the quantity positive. The end date must not
        /// fall before the start date, and the dependency code must exist.
        /// </summary>
        private void ValidarInsertar(NuevoDistribucionBolsaHoraExtraViewModel nuevoDistribucionBolsaHoraExtraViewModel)
        {
            if (nuevoDistribucionBolsaHoraExtraViewModel.Codtipohora == 0)
                throw new ApplicationException("El Tipo hora extra no es valido");
            if (nuevoDistribucionBolsaHoraExtraViewModel.Codsubtipohora == 0)
                throw new ApplicationException("El Sub tipo hora extra no es valido");
            if (nuevoDistribucionBolsaHoraExtraViewModel.Distribucionbolsahoraextra.Trim() == string.Empty)
                throw new ApplicationException("La descripción es requerida");
            if (nuevoDistribucionBolsaHoraExtraViewModel.CodDependencia.Trim() == string.Empty)
                throw new ApplicationException("La dependencia es requerida");
            if (nuevoDistribucionBolsaHoraExtraViewModel.Fechaini == DateTime.MinValue)
                throw new ApplicationException("La fecha inicial es requerida");
            if (nuevoDistribucionBolsaHoraExtraViewModel.Fechafin == DateTime.MinValue)
                throw new ApplicationException("La fecha final es requerida");
           
            // Zero and negative quantities are both rejected, so a computed quantity that floors
            // to 0 cannot be stored.
            if (nuevoDistribucionBolsaHoraExtraViewModel.Cantidad <= decimal.Zero)
                throw new ApplicationException("La Cantidad de horas debe ser mayor a 0");
            // Both dates are already known to be set at this point; a range starting and ending on
            // the same day passes.
            if (nuevoDistribucionBolsaHoraExtraViewModel.Fechaini != DateTime.MinValue && 
                nuevoDistribucionBolsaHoraExtraViewModel.Fechafin != DateTime.MinValue )
            {
                if (nuevoDistribucionBolsaHoraExtraViewModel.Fechafin < nuevoDistribucionBolsaHoraExtraViewModel.Fechaini)
                    throw new ApplicationException("La fecha final debe ser mayor a la fecha inicial");
            }

            // Blank or whitespace codes were already rejected above, so this database lookup only
            // sees non-blank codes; a null or empty answer means the code does not exist.
            if (nuevoDistribucionBolsaHoraExtraViewModel.CodDependencia != string.Empty)
            {
                string _dependencia = "";
                using (var clasGex = new ClasesGeneralesHGBD(Motor))
                {
                    _dependencia = clasGex.ValidaDependencia(nuevoDistribucionBolsaHoraExtraViewModel.CodDependencia);
                }

                if (_dependencia == null || _dependencia == string.Empty)
                    throw new ApplicationException("Código de dependencia no válido.");

            }
        }

        public EditarDistribucionBolsaHoraExtraViewModel CargarEditar(decimal codEscalamiento)
        {
            var modelo =  _distribucionBolsaHoraExtraBD.CargarModeloEditarDistribucionBolsaHoraExtra(codEscalamiento);
            return modelo;
        }

        /// <summary>
        /// The edit model is copied into an insert model only so ValidarInsertar can apply the same
        /// rules; the update itself is written from the original edit model.
        /// </summary>
        public EditarDistribucionBolsaHoraExtraViewModel Actualizar(EditarDistribucionBolsaHoraExtraViewModel editarDistribucionBolsaHoraExtraViewModel)
        {
            var modelo = new NuevoDistribucionBolsaHoraExtraViewModel
            {
                Codtipohora = editarDistribucionBolsaHoraExtraViewModel.codtipohora,
                Codsubtipohora = editarDistribucionBolsaHoraExtraViewModel.codsubtipohora,
                Distribucionbolsahoraextra = editarDistribucionBolsaHoraExtraViewModel.distribucionbolsahoraextra,
                CodDependencia = editarDistribucionBolsaHoraExtraViewModel.CodDependencia,
                Fechaini = editarDistribucionBolsaHoraExtraViewModel.fechaini,
                Fechafin = editarDistribucionBolsaHoraExtraViewModel.fechafin,
                Cantidad = editarDistribucionBolsaHoraExtraViewModel.cantidad,
                Codactoadministrativo = editarDistribucionBolsaHoraExtraViewModel.codactoadministrativo,
                Fechaactoadministrativo = editarDistribucionBolsaHoraExtraViewModel.fechaactoadministrativo,
                Numeroactoadministrativo = editarDistribucionBolsaHoraExtraViewModel.numeroactoadministrativo,
                Numvinculacion = editarDistribucionBolsaHoraExtraViewModel.numvinculacion,
                VINCULACIONDEt = editarDistribucionBolsaHoraExtraViewModel.vinculcionDet
            };
            ValidarInsertar(modelo);
            using (DistribucionBolsaHoraExtraBD distribucionBolsaHoraExtraBD = new DistribucionBolsaHoraExtraBD(Motor))
            {
                distribucionBolsaHoraExtraBD.Actualizar(editarDistribucionBolsaHoraExtraViewModel);
            }
            return editarDistribucionBolsaHoraExtraViewModel;
        }

        /// <summary>
        /// Returns false without deleting when no row has that code; otherwise deletes it and
        /// returns true.
        /// </summary>
        public bool Eliminar(decimal CodDistribucioBolsaHora)
        {
            using (var DistriHorasEx = new DistribucionBolsaHoraExtraBD(Motor))
            {
                var _dato = DistriHorasEx.Seleccionar(CodDistribucioBolsaHora);
                if (_dato == null)
                    return false;

                DistriHorasEx.Eliminar(CodDistribucioBolsaHora);
                return true;
            }
        }
        /// <summary>
        /// Each matching distribution is written to the audit trail as JSON before it is deleted,
        /// so every removed row leaves a record of its prior content.
        /// </summary>
        public void EliminarHorasExtraPorVinculacionDet(decimal NumVinculacion, decimal VinculacionDet)
        {
            using (var DistriHorasEx = new DistribucionBolsaHoraExtraBD(Motor))
            {
                var _distribucionBoleHoraExtras = DistriHorasEx.SeleccionarPorVinculacionDet(NumVinculacion, VinculacionDet);
                foreach (var _distHorasExtras in _distribucionBoleHoraExtras)
                {
                    Motor.Auditoria.Pista("PP", "DistribucionBolsaHoraExtra", "S", Motor.Auditoria.SerializarObjetoJson(_distHorasExtras));
                    DistriHorasEx.Eliminar(_distHorasExtras.CODDISTRIBUCIOBOLSAHORA);
                }

            }
        }
        public decimal ObtenerHorasEsquema(decimal codEsquema)
        {
            using (var distHorasExtrasbd = new DistribucionBolsaHoraExtraBD(Motor))
            {
                return distHorasExtrasbd.ObtenerHorasEsquema(codEsquema);
            }
        }
        public bool TieneConfiguracionCodEsquema(decimal codEsquema)
        {
            using (var distHorasExtrasbd = new DistribucionBolsaHoraExtraBD(Motor))
            {
                return distHorasExtrasbd.TieneConfiguracionCodEsquema(codEsquema);
            }
        }
        /// <summary>
        /// Counts calendar days inclusively by adding one to the day difference, then subtracts the
        /// non-working days of the given calendar. A difference of 9 gives 10 days, and with 2
        /// non-working days the result is 8.
        /// </summary>
        public decimal DiasHabilesHorasExtra(DateTime FechaIni, DateTime FechaFin, int dCodCalendario)
        {
            UtilHGBD _utilHGBD = new UtilHGBD(Motor);
            decimal DiasNoHabiles;
            decimal DiasSistema = (decimal)(Fecha.DateDiff("D", FechaIni, FechaFin) + 1);
            DiasNoHabiles = _utilHGBD.DiasNoHabiles(dCodCalendario, FechaIni, FechaFin);
            decimal diasHabiles = DiasSistema - DiasNoHabiles;
            return diasHabiles;
        }

        /// <summary>
        /// Builds an overtime distribution only when every condition below holds; any failed
        /// condition ends the method silently without inserting. The only way it reports a problem
        /// is an exception from the lookups or from Insertar's validation.
        /// </summary>
        public void RegistroDistribucionHorasExtras(decimal NumVinculacion, decimal VinculacionDet)
        {
            // Zero or negative detail numbers are skipped before any query.
            if (VinculacionDet > 0)
            {
                EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow _vinculacionDet;
                using (var _vincDetBD = new VinculacionDetBD(Motor))
                {
                    _vincDetBD.Seleccionar(NumVinculacion, VinculacionDet);
                    // Exactly one row must come back; zero or several rows end the method.
                    if (_vincDetBD.DataSource.Rows.Count == 1)
                    {
                        _vinculacionDet = (EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow)_vincDetBD.DataSource.Rows[0];
                        using (var _vincDetBDActualAnterior = new VinculacionDetBD(Motor))
                        {
                            string _vincDetActualAnterior = string.Empty;
                            // Returns another detail number of the same linkage as text; a blank
                            // result ends the method, otherwise it is parsed to decimal and
                            // loaded.
                            _vincDetActualAnterior = _vincDetBDActualAnterior.BuscarVinculacionDetActualAnterior(NumVinculacion, VinculacionDet);
                            if (!string.IsNullOrWhiteSpace(_vincDetActualAnterior))
                            {
                                _vincDetBDActualAnterior.Seleccionar(NumVinculacion, decimal.Parse(_vincDetActualAnterior));
                                if (_vincDetBDActualAnterior.DataSource.Rows.Count == 1)
                                {
                                    var _vinculacionDetActual = (EvbeLio.PP.BD.VinculacionDetDs.VinculacionDet_TPPRow)_vincDetBDActualAnterior.DataSource.Rows[0];
                                    // Only the related detail with TipoReg 1 or 2 qualifies, and
                                    // its dates, labor situation and schema drive everything
                                    // below.
                                    if (_vinculacionDetActual.TipoReg == 1 || _vinculacionDetActual.TipoReg == 2)
                                    {
                                        // An end date is required because the business-day count
                                        // runs from the related detail's start to its end.
                                        if (!_vinculacionDetActual.IsFechaFinNull())
                                        {
                                            // The novedad code tested against this setting comes
                                            // from the requested detail, while dates, labor
                                            // situation and schema come from the related detail.
                                            string cod_vacaciones = Motor.LeerConfiguracion(6467, "0").ToString();
                                            // The novedad code must appear in the raw setting text
                                            // as a whole number, so novedad code 2 does not match
                                            // a setting that contains only 12.
                                            if (Regex.IsMatch(cod_vacaciones, @"(?<!\d)" + Regex.Escape(_vinculacionDet.CodVinculacionNovedad.ToString()) + @"(?!\d)"))
                                            {
                                                decimal DiasHorasDisctribucion = 0;
                                                using (var distHorasExtrasbd = new DistribucionBolsaHoraExtraBD(Motor))
                                                {
                                                    // Labor situations without overtime configuration
                                                    // produce no distribution.
                                                    if (distHorasExtrasbd.TieneConfiguracionHoraextrasPorSituacionLaboral(_vinculacionDetActual.CodSituacionLaboral))
                                                    {
                                                        decimal codigoHorasExtrasTopeDias = distHorasExtrasbd.ObtenerTopeDiasSituacionLaboral(_vinculacionDetActual.CodSituacionLaboral);
                                                        // Business days are always counted with calendar 1,
                                                        // whatever the detail's own calendar is.
                                                        decimal diasHabilesHorasExtras = DiasHabilesHorasExtra(_vinculacionDetActual.FechaIni, _vinculacionDetActual.FechaFin, 1);
                                                        
                                                        // The count must be between 1 and the configured
                                                        // cap, inclusive: with a cap of 15, 10 days proceed,
                                                        // while 16 days or 0 days stop here.
                                                        if (diasHabilesHorasExtras <= codigoHorasExtrasTopeDias && diasHabilesHorasExtras > 0)
                                                        {
                                                            if (TieneConfiguracionCodEsquema(_vinculacionDetActual.CodEsquema))
                                                            {
                                                                // A homologated subtype of 0 means the labor
                                                                // situation has no overtime subtype, and nothing is
                                                                // inserted.
                                                                decimal codSubTipoHorasextras = distHorasExtrasbd.ObtenerHomologoSituacionLaboral_STHorasExtra(_vinculacionDetActual.CodSituacionLaboral);
                                                                if (codSubTipoHorasextras != 0)
                                                                {
                                                                    string distHorasExtr;
                                                                    using (var _claseExtrasbd = new ClasesGeneralesBD(Motor))
                                                                    {
                                                                        // The description stored with the distribution is
                                                                        // the text returned for the labor situation code.
                                                                        distHorasExtr = _claseExtrasbd.ValidarCodSituacionLaboral(_vinculacionDetActual.CodSituacionLaboral);
                                                                    }
                                                                    string codDependencia;
                                                                    // An assignment dependency on the requested detail
                                                                    // takes precedence over its regular dependency.
                                                                    if (!_vinculacionDet.IsCodDependenciaEncargoNull())
                                                                        codDependencia = _vinculacionDet.CodDependenciaEncargo;
                                                                    else
                                                                        codDependencia = _vinculacionDet.CodDependencia;
                                                                    NuevoDistribucionBolsaHoraExtraViewModel _vincDistribucionHorasExtras = new NuevoDistribucionBolsaHoraExtraViewModel();
                                                                    DiasHorasDisctribucion = ObtenerHorasEsquema(_vinculacionDetActual.CodEsquema);
                                                                    // Business days times the schema's daily hours: 10
                                                                    // days at 7.5 hours give 75.
                                                                    decimal cantidadBolsaHoraExtra = diasHabilesHorasExtras * DiasHorasDisctribucion;
                                                                    _vincDistribucionHorasExtras.Numvinculacion = NumVinculacion;
                                                                    _vincDistribucionHorasExtras.VINCULACIONDEt = VinculacionDet;
                                                                    _vincDistribucionHorasExtras.Codtipohora = 2;
                                                                    _vincDistribucionHorasExtras.Codsubtipohora = codSubTipoHorasextras;
                                                                    _vincDistribucionHorasExtras.CodDependencia = codDependencia;
                                                                    _vincDistribucionHorasExtras.Distribucionbolsahoraextra = distHorasExtr;
                                                                    _vincDistribucionHorasExtras.Fechaini = _vinculacionDetActual.FechaIni;
                                                                    _vincDistribucionHorasExtras.Fechafin = _vinculacionDetActual.FechaFin;
                                                                    // The product is rounded down, so 3 days at 7.5
                                                                    // hours give 22 rather than 22.5.
                                                                    _vincDistribucionHorasExtras.Cantidad = Math.Floor(cantidadBolsaHoraExtra);
                                                                    
                                                                    // Administrative act data are copied from the
                                                                    // requested detail only when present, and are
                                                                    // otherwise left at their defaults.
                                                                    if (!_vinculacionDet.IsCodActoAdministrativoNull())
                                                                        _vincDistribucionHorasExtras.Codactoadministrativo = decimal.Parse(_vinculacionDet.CodActoAdministrativo.ToString());
                                                                    if (!_vinculacionDet.IsFechaActoAdministrativoNull())
                                                                        _vincDistribucionHorasExtras.Fechaactoadministrativo = DateTime.Parse(_vinculacionDet.FechaActoAdministrativo.ToString());
                                                                    if (!_vinculacionDet.IsNumeroActoAdministrativoNull())
                                                                        _vincDistribucionHorasExtras.Numeroactoadministrativo = _vinculacionDet.NumeroActoAdministrativo.ToString();
                                                                    // Insertar runs ValidarInsertar again, so a quantity
                                                                    // that floors to 0, for example 1 day at 0.5 hours,
                                                                    // throws instead of inserting.
                                                                    Insertar(_vincDistribucionHorasExtras);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
