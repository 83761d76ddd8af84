/*
 * Reads, creates, edits and deletes overtime-hour distribution rows through an Entity Framework
 * context, and answers configuration lookups with SQL commands against ALIASNUMERODET_TH and
 * ACTOADMINISTRATIVO_TH. The constructor creates two pieces of shared state: a connection reused
 * by every raw command, and one long-lived context used by queries, filters and validations.
 * Seleccionar, Insertar, Actualizar and Eliminar each open their own short-lived context instead.
 * A new row's balance (SALDO) starts equal to its quantity. Only ActualizarSaldo changes that
 * balance afterwards, because Actualizar leaves it out.
 */
using Newtonsoft.Json;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace EvbeLio.PP.BD
{
    public class DistribucionBolsaHoraExtraBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Created once in the constructor and shared by every command-based method below; each
        /// command is built on this same connection.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Lives as long as this object and serves the lookup, filter and validation queries.
        /// ObtenerConsecutivo also falls back to it when given no context.
        /// </summary>
        private Contexto.BDContextDistribucionBolsaHoraExtra _contexto;

        public DbContextTransaction Transaction { get; set; }

        /// <summary>
        /// Both the connection and the shared context come from the same Motor, so every method
        /// works against the database that Motor points to.
        /// </summary>
        public DistribucionBolsaHoraExtraBD(EVROLIN.HG.BD.Motor motorBD) : base(motorBD)
        {
            this.cnBD = Motor.CrearConnection();
            _contexto = new Contexto.BDContextDistribucionBolsaHoraExtra(this.Motor);
        }

        /// <summary>
        /// Asynchronous twin of ObtenerSubTipoHora with the same filter: it returns every subtype
        /// registered under the given hour type.
        /// </summary>
        public async Task<List<SubTipoBolsaHoraExtra_MPP>> ObtenerSubTipoHoraAsync(decimal? codTipoHora)
        {
            var lista = await _contexto.SubTipoBolsaHoraExtra_TPP.Where(x => x.CODTIPOHORA == codTipoHora).ToListAsync();
            return lista;
        }

        public List<SubTipoBolsaHoraExtra_MPP> ObtenerSubTipoHora(decimal? codTipoHora)
        {
            var lista = _contexto.SubTipoBolsaHoraExtra_TPP.Where(x => x.CODTIPOHORA == codTipoHora).ToList();
            return lista;
        }        

        /// <summary>
        /// Uses a private context that is disposed on return, so the entity handed back is no
        /// longer tracked. Eliminar relies on this and re-attaches it.
        /// </summary>
        public DistribucionBolsaHoraExtra_MPP Seleccionar(decimal CodDistribucioBolsaHora)
        {
            using (var contexto = new Contexto.BDContextDistribucionBolsaHoraExtra(this.Motor))
            {
                DistribucionBolsaHoraExtra_MPP item = null;

                // FirstOrDefault yields null when no row has this code; the audit entry below then
                // serializes that null.
                item = contexto.DistribucionBolsaHoraExtra_MPP.Where(m => m.CODDISTRIBUCIOBOLSAHORA == CodDistribucioBolsaHora).FirstOrDefault();

                // Every read through this method leaves an "S" audit trail entry with the row as
                // JSON. This includes the read Eliminar does before deleting.
                this.Motor.Auditoria.Pista("PP", "DistribucionBolsaHoraExtra", "S", Motor.Auditoria.SerializarObjetoJson(item));

                return item;
            }
        }

        /// <summary>
        /// Both keys must match; no match gives an empty list, not null. Unlike Seleccionar, this
        /// read is not audited.
        /// </summary>
        public List<DistribucionBolsaHoraExtra_MPP> SeleccionarPorVinculacionDet(decimal NumVinculacion, decimal VinculacionDet)
        {
            using (var contexto = new Contexto.BDContextDistribucionBolsaHoraExtra(this.Motor))
            {
                List<DistribucionBolsaHoraExtra_MPP> lista = null;

                lista = contexto.DistribucionBolsaHoraExtra_MPP.Where(m => m.NUMVINCULACION == NumVinculacion && m.VINCULACIONDET == VinculacionDet).ToList();

                return lista;
            }
        }

        public Decimal Insertar(NuevoDistribucionBolsaHoraExtraViewModel nuevoDistribucionBolsaHoraExtraViewModel)
        {
            DistribucionBolsaHoraExtra_MPP item = new DistribucionBolsaHoraExtra_MPP()
            {
                DISTRIBUCIONBOLSAHORAEXTRA = nuevoDistribucionBolsaHoraExtraViewModel.Distribucionbolsahoraextra,
                CODTIPOHORA = nuevoDistribucionBolsaHoraExtraViewModel.Codtipohora,
                CODSUBTIPOHORA = nuevoDistribucionBolsaHoraExtraViewModel.Codsubtipohora,
                CODDEPENDENCIA = nuevoDistribucionBolsaHoraExtraViewModel.CodDependencia,
                FECHAINI = nuevoDistribucionBolsaHoraExtraViewModel.Fechaini,
                FECHAFIN = nuevoDistribucionBolsaHoraExtraViewModel.Fechafin,
                CANTIDAD = nuevoDistribucionBolsaHoraExtraViewModel.Cantidad,
                CODACTOADMINISTRATIVO = nuevoDistribucionBolsaHoraExtraViewModel.Codactoadministrativo,
                FECHAACTOADMINISTRATIVO = nuevoDistribucionBolsaHoraExtraViewModel.Fechaactoadministrativo,
                NUMEROACTOADMINISTRATIVO = nuevoDistribucionBolsaHoraExtraViewModel.Numeroactoadministrativo,
                NUMVINCULACION = nuevoDistribucionBolsaHoraExtraViewModel.Numvinculacion,
                VINCULACIONDET = nuevoDistribucionBolsaHoraExtraViewModel.VINCULACIONDEt,
                SALDO = nuevoDistribucionBolsaHoraExtraViewModel.Cantidad
            };

            using (var contexto = new Contexto.BDContextDistribucionBolsaHoraExtra(this.Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    // The key is assigned after Add but before SaveChanges, so the tracked entity
                    // carries it when the insert is written.
                    contexto.DistribucionBolsaHoraExtra_MPP.Add(item);
                    // The consecutive is read through this same context, so it runs on the
                    // connection of the open transaction. For example, if the highest existing
                    // code is 41, the new row gets 42.
                    item.CODDISTRIBUCIOBOLSAHORA = this.ObtenerConsecutivo(contexto);
                    contexto.SaveChanges();
                    transaccion.Commit();
                    
                    return item.CODDISTRIBUCIOBOLSAHORA;
                }
            }
        }

        /// <summary>
        /// Returns the highest CODDISTRIBUCIOBOLSAHORA plus one. When the context argument is null,
        /// it uses the shared context instead.
        /// </summary>
        private decimal ObtenerConsecutivo(Contexto.BDContextDistribucionBolsaHoraExtra contexto)
        {
            if ((object)contexto == null)
                contexto = this._contexto;

            decimal? valor = 0;

            // Any() is checked first so Max is never run over an empty table; with no rows the
            // start value 0 stays and the result is 1.
            if (contexto.DistribucionBolsaHoraExtra_MPP.Any())
                valor = contexto.DistribucionBolsaHoraExtra_MPP.Max(x => x.CODDISTRIBUCIOBOLSAHORA);

            return valor.Value + 1;
        }

        /// <summary>
        /// Distribuciones que cumplen el filtro (un criterio sin valor no filtra), con el nombre del tipo y subtipo de hora.
        /// </summary>
        public List<FiltroItemDistribucionBolsaHoraExtra> CargarFiltroDistribucionBolsaHoraExtra(FiltroDistribucionBolsaHoraExtraViewModel filtro)
        {
            // Each criterion that has a value narrows the query with AND; a null or blank
            // criterion adds nothing, so an empty filter returns every distribution.
            var consulta = _contexto.DistribucionBolsaHoraExtra_MPP.AsQueryable();
            if (filtro.CodDistribucioBolsaHora.HasValue) consulta = consulta.Where(x => x.CODDISTRIBUCIOBOLSAHORA == filtro.CodDistribucioBolsaHora.Value);
            if (filtro.Codtipohora.HasValue) consulta = consulta.Where(x => x.CODTIPOHORA == filtro.Codtipohora.Value);
            if (filtro.Codsubtipohora.HasValue) consulta = consulta.Where(x => x.CODSUBTIPOHORA == filtro.Codsubtipohora.Value);
            if (!string.IsNullOrWhiteSpace(filtro.CodDependencia)) consulta = consulta.Where(x => x.CODDEPENDENCIA == filtro.CodDependencia);
            // The two dates bound different columns: fechaini is a lower bound on FECHAINI and
            // fechafin an upper bound on FECHAFIN. With both set, only distributions lying wholly
            // inside the range match.
            if (filtro.fechaini.HasValue) consulta = consulta.Where(x => x.FECHAINI >= filtro.fechaini.Value);
            if (filtro.fechafin.HasValue) consulta = consulta.Where(x => x.FECHAFIN <= filtro.fechafin.Value);

            // Both joins are left joins, so a distribution whose type or subtype has no catalogue
            // row still appears, with tipoHora or subTipoHora null. Subtypes are matched on type
            // and subtype code together.
            return (from d in consulta
                    join t in _contexto.TipoBolsaHoraExtra_MPP on d.CODTIPOHORA equals t.CODTIPOHORA into tipos
                    from t in tipos.DefaultIfEmpty()
                    join s in _contexto.SubTipoBolsaHoraExtra_TPP on new { d.CODTIPOHORA, d.CODSUBTIPOHORA } equals new { s.CODTIPOHORA, s.CODSUBTIPOHORA } into subtipos
                    from s in subtipos.DefaultIfEmpty()
                    orderby d.CODDISTRIBUCIOBOLSAHORA
                    select new FiltroItemDistribucionBolsaHoraExtra
                    {
                        codDistribucioBolsaHora = d.CODDISTRIBUCIOBOLSAHORA,
                        distribucionBolsaHoraExtra = d.DISTRIBUCIONBOLSAHORAEXTRA,
                        codtipohora = d.CODTIPOHORA,
                        tipoHora = t.TIPOHORA,
                        codsubtipohora = d.CODSUBTIPOHORA,
                        subTipoHora = s.SUBTIPOHORA,
                        codDependencia = d.CODDEPENDENCIA,
                        fechaini = d.FECHAINI,
                        fechafin = d.FECHAFIN,
                        CantidadHoras = d.CANTIDAD,
                        Saldo = d.SALDO
                    }).ToList();
        }

        /// <summary>
        /// La distribución como la edita la pantalla; null si no existe.
        /// </summary>
        public EditarDistribucionBolsaHoraExtraViewModel CargarModeloEditarDistribucionBolsaHoraExtra(decimal codDistribucioBolsaHora)
        {
            return _contexto.DistribucionBolsaHoraExtra_MPP.Where(d => d.CODDISTRIBUCIOBOLSAHORA == codDistribucioBolsaHora)
                .Select(d => new EditarDistribucionBolsaHoraExtraViewModel
                {
                    codDistribucioBolsaHora = d.CODDISTRIBUCIOBOLSAHORA,
                    distribucionbolsahoraextra = d.DISTRIBUCIONBOLSAHORAEXTRA,
                    codtipohora = d.CODTIPOHORA,
                    codsubtipohora = d.CODSUBTIPOHORA,
                    CodDependencia = d.CODDEPENDENCIA,
                    fechaini = d.FECHAINI,
                    fechafin = d.FECHAFIN,
                    cantidad = d.CANTIDAD,
                    Saldo = d.SALDO,
                    codactoadministrativo = d.CODACTOADMINISTRATIVO,
                    fechaactoadministrativo = d.FECHAACTOADMINISTRATIVO,
                    numeroactoadministrativo = d.NUMEROACTOADMINISTRATIVO,
                    numvinculacion = d.NUMVINCULACION,
                    vinculcionDet = d.VINCULACIONDET
                }).FirstOrDefault();
        }

        /// <summary>
        /// Loads the stored row in a private context and overwrites its editable fields from the
        /// model. It saves and returns the same model it received, not a reread row.
        /// </summary>
        public EditarDistribucionBolsaHoraExtraViewModel Actualizar(EditarDistribucionBolsaHoraExtraViewModel modelo)
        {
            using (var contexto = new Contexto.BDContextDistribucionBolsaHoraExtra(this.Motor))
            {
                DistribucionBolsaHoraExtra_MPP item = contexto.DistribucionBolsaHoraExtra_MPP.Where(m => m.CODDISTRIBUCIOBOLSAHORA == modelo.codDistribucioBolsaHora).FirstOrDefault();

                // Written before any field is changed, so the audit entry holds both the incoming
                // model and the row's previous values.
                Motor.Auditoria.Pista("PP", "DistribucionBolsaHoraExtra", "U", Motor.Auditoria.SerializarObjetoJson(modelo), Motor.Auditoria.SerializarObjetoJson(item));

                item.CODTIPOHORA = modelo.codtipohora;
                item.CODSUBTIPOHORA = modelo.codsubtipohora;
                item.DISTRIBUCIONBOLSAHORAEXTRA = modelo.distribucionbolsahoraextra;
                item.CODDEPENDENCIA = modelo.CodDependencia;
                item.FECHAINI = modelo.fechaini;
                item.FECHAFIN = modelo.fechafin;
                // Only CANTIDAD changes here; SALDO is not copied, so editing the quantity leaves
                // the stored balance as it was.
                item.CANTIDAD = modelo.cantidad;
                item.CODACTOADMINISTRATIVO = modelo.codactoadministrativo;
                item.FECHAACTOADMINISTRATIVO = modelo.fechaactoadministrativo;
                item.NUMEROACTOADMINISTRATIVO = modelo.numeroactoadministrativo;
                item.NUMVINCULACION = modelo.numvinculacion;
                item.VINCULACIONDET = modelo.vinculcionDet;
                contexto.SaveChanges();
                return modelo;
            }
        }

        /// <summary>
        /// Returns true once the delete is committed; any failure surfaces as an exception, not as
        /// false.
        /// </summary>
        public Boolean Eliminar(decimal CodDistribucioBolsaHora)
        {
            using (var contexto = new Contexto.BDContextDistribucionBolsaHoraExtra(this.Motor))
            {
                using (var transaccion = contexto.Database.BeginTransaction())
                {
                    // Seleccionar reads through its own, already disposed context and writes an
                    // "S" audit entry. The returned entity must therefore be attached to this
                    // context before Remove can delete it.
                    DistribucionBolsaHoraExtra_MPP item = this.Seleccionar(CodDistribucioBolsaHora);
                    contexto.DistribucionBolsaHoraExtra_MPP.Attach(item);
                    contexto.DistribucionBolsaHoraExtra_MPP.Remove(item);
                    contexto.SaveChanges();
                    transaccion.Commit();
                }
                return true;
            }
        }

        /// <summary>
        /// True only when the hour type exists and its OPCIONES equals 1; a type with any other
        /// OPCIONES value counts as invalid.
        /// </summary>
        public Boolean ValidaCodTipoHora(int codTipoHora)
        {
            return _contexto.TipoBolsaHoraExtra_MPP.Where(x => x.CODTIPOHORA == codTipoHora && x.OPCIONES == 1).ToList().Count > 0;
        }
        /// <summary>
        /// Checks the subtype code alone, without its hour type, so a code registered under any
        /// type passes.
        /// </summary>
        public Boolean ValidaCodSubTipoHora(int codSubTipoHora)
        {
            return _contexto.SubTipoBolsaHoraExtra_TPP.Where(x => x.CODSUBTIPOHORA == codSubTipoHora).ToList().Count > 0;
        }
        public Boolean ValidaCodDependencia(string codDependencia)
        {
            // Stays empty for a null or blank code, which skips the dependency lookup and makes
            // the method return false.
            String respuesta = String.Empty;
            using (var contextoDependencia = new EvbeLio.HG.BD.ClasesGeneralesHGBD(this.Motor))
            {
                if (!String.IsNullOrWhiteSpace(codDependencia))
                    respuesta = contextoDependencia.ValidaDependencia(codDependencia);

            }
            return respuesta != String.Empty;
        }
        public Boolean ValidaoCodTipoActoAdministrativo(Int32 sActoAdmin)
        {
            String cadenaSentencia = "Select 'X' from ACTOADMINISTRATIVO_TH Where CODACTOADMINISTRATIVO = " + sActoAdmin.ToString();
            Object resultado = this.Motor.LeerEscalar(cadenaSentencia, "");

            // The query selects the literal 'X' for a matching act, so the result equals "X" only
            // when the act code exists.
            return resultado.Equals("X");
        }
        /// <summary>
        /// Reads the configured hours for a scheme from the HORASXESQUEMA entries, matched on
        /// CodEntrada, and parses codsalida as a decimal.
        /// </summary>
        public decimal ObtenerHorasEsquema(decimal codEsquema)
        {
            decimal respuesta = 0;

            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "SELECT codsalida " +
                 " FROM ALIASNUMERODET_TH " +
                 " WHERE CODALIASNUMERO = 'HORASXESQUEMA' AND CodEntrada = " + Motor.CrearParam(cmd, "CodEntrada", codEsquema);

                respuesta = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return respuesta;
        }
        /// <summary>
        /// Counts the same HORASXESQUEMA entries that ObtenerHorasEsquema reads, so callers can
        /// check first that a configuration row exists.
        /// </summary>
        public Boolean TieneConfiguracionCodEsquema(decimal codEsquema)
        {
            Int32 respuesta = 0;

            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "SELECT COUNT(*) " +
                 " FROM ALIASNUMERODET_TH " +
                 " WHERE CODALIASNUMERO = 'HORASXESQUEMA' AND CodEntrada = " + Motor.CrearParam(cmd, "CodEntrada", codEsquema);

                respuesta = int.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return respuesta != 0;
        }

        /// <summary>
        /// Counts the SITUALABAUSHEXT entries for a labour situation, the same entries
        /// ObtenerTopeDiasSituacionLaboral reads.
        /// </summary>
        public Boolean TieneConfiguracionHoraextrasPorSituacionLaboral(decimal CodSituacionLaboral)
        {
            Int32 respuesta = 0;

            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "SELECT Count(*) " +
                 " FROM ALIASNUMERODET_TH " +
                 " WHERE CODALIASNUMERO = 'SITUALABAUSHEXT' AND  CodEntrada = " + Motor.CrearParam(cmd, "CodEntrada", CodSituacionLaboral);

                respuesta = int.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return respuesta != 0;
        }

        public Decimal ObtenerTopeDiasSituacionLaboral(decimal codSituacionLaboral)
        {
            decimal respuesta = 0;

            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "SELECT codsalida " +
                 " FROM ALIASNUMERODET_TH " +
                 " WHERE CODALIASNUMERO = 'SITUALABAUSHEXT' AND  CodEntrada = " + Motor.CrearParam(cmd, "CodEntrada", codSituacionLaboral);

                // int.Parse requires codsalida to be whole-number text; for example "15" gives 15,
                // while "15.5" throws FormatException before the widening to decimal.
                respuesta = int.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return respuesta;
        }

        /// <summary>
        /// Maps a labour situation code to the codsalida of its SITUALABXBOLSAHEX entry. The same
        /// whole-number parsing rule as the day limit applies.
        /// </summary>
        public Decimal ObtenerHomologoSituacionLaboral_STHorasExtra(decimal codSituacionLaboral)
        {
            decimal respuesta = 0;

            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "SELECT codsalida " +
                 " FROM ALIASNUMERODET_TH " +
                 " WHERE CODALIASNUMERO = 'SITUALABXBOLSAHEX' AND  CodEntrada = " + Motor.CrearParam(cmd, "CodEntrada", codSituacionLaboral);

                respuesta = int.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return respuesta;
        }

        /// <summary>
        /// Sets the balance with a direct UPDATE on the shared connection, outside any Entity
        /// Framework context. A code with no row updates nothing and raises no error.
        /// </summary>
        public void ActualizarSaldo(decimal CodDistribucionBolsaHora, decimal Saldo)
        {
            System.Data.IDbCommand cmd;

            using (cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "UPDATE DISTRIBUCIONBOLSAHORAEXTRA_TPP SET SALDO = " + Motor.CrearParam(cmd, "Saldo", Saldo) + " WHERE CODDISTRIBUCIOBOLSAHORA = " + Motor.CrearParam(cmd, "CodDistribucionBolsaHora", CodDistribucionBolsaHora);
                Motor.EjecutarNoQuery(cmd);
            }
        }
    }
}
