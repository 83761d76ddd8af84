/*
 * Reads and writes work-schedule rows (HorarioNormativo_MPP) through Entity Framework contexts
 * built from the Motor handed to the constructor. Filtro joins each schedule to its
 * TipoJornada_MPP and CargoTipo_MPP rows and narrows the query by whichever filter fields are set.
 * ObtenerTipoJornada lists journey types, and SeleccionarPorVigencia finds an active schedule that
 * started before a given date. Insertar and Eliminar wrap SaveChanges in an explicit transaction.
 * Actualizar loads the tracked row and copies fields onto it. Insertar takes the key from a
 * database sequence, never from the caller.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web.UI.WebControls;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
#endregion

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Data access for HorarioNormativo_MPP rows. Most reads go through the shared _contexto;
    /// Seleccionar, inserts, updates and deletes open their own context for each call.
    /// </summary>
    public class HorarioNormativoBD : BaseBD
    {
        /// <summary>
        ///     The Data Acces Object
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Created once per instance and used by every read method except Seleccionar, so those
        /// reads share one context for the life of this object.
        /// </summary>
        private BDContextDistribucionBolsaHoraExtra _contexto;

        #region
        #endregion

        #region Constructors
        /// <summary>
        ///     Allow us to work the methods with transactions.
        /// </summary>
        public System.Data.Entity.DbContextTransaction Transaction { get; set; }


        /// <summary>
        ///     Initialize a new instance of <see cref="HorarioNormativoBD" /> that have a connection between framework and database.
        /// </summary>
        /// <param name="motorBD">
        ///     <see cref="Motor" /> from framework this is a connection.
        /// </param>
        public HorarioNormativoBD(Motor motorBD) :
            base(motorBD)
        {
            cnBD = Motor.CrearConnection();
            _contexto = new BDContextDistribucionBolsaHoraExtra(Motor);
        }
        #endregion

        #region Methods

        #region Search & SelectAll

        /// <summary>
        ///     Returns a <see cref="List{T}" /> with the rows that match the fields of the filter.
        /// </summary>
        /// <param name="Modelo">Object with fields for the model</param>
        /// <returns>List of <see cref="HorarioNormativo_MPP" /></returns>
        public List<HorarioNormativo_MPP> Filtro(HorarioNormativoFiltro Modelo)
        {
            // These are inner joins, so a schedule whose CODTIPOJORNADA or CODCARGOTIPO has no
            // matching lookup row is left out. The query projects into an anonymous type because
            // LINQ to Entities cannot construct a mapped entity type inside a query.
            var consulta = (from HL in _contexto.HorarioNormativo_MPP
                            join tj in _contexto.TipoJornada_MPP on HL.CODTIPOJORNADA equals tj.CODTIPOJORNADA
                            join ct in _contexto.CargoTipo_MPP on HL.CODCARGOTIPO equals ct.CODCARGOTIPO

                            select new
                            {
                                HL.CODHORARIONORMATIVO,
                                HL.HORARIONORMATIVO,
                                HL.ESTADO,
                                HL.CODTIPOJORNADA,
                                HL.FECHAINI,
                                HL.FECHAFIN,
                                HL.HORAINI,
                                HL.HORAFIN,
                                HL.MININI,
                                HL.MINFIN,
                                tj.TIPOJORNADA,
                                HL.CODCARGOTIPO,
                                ct.CARGOTIPO
                            });

            // Each filter is added only when its field is set, and the added conditions combine
            // with AND. An empty filter returns every joined row.
            if (Modelo.CODHORARIONORMATIVO != null)
                consulta = consulta.Where(x => x.CODHORARIONORMATIVO == Modelo.CODHORARIONORMATIVO);

            if (Modelo.CODTIPOJORNADA != null)
                consulta = consulta.Where(x => x.CODTIPOJORNADA == Modelo.CODTIPOJORNADA);

            // This keeps rows that start on or before the filter date. A filter of day 10 keeps a
            // row starting on day 5 and drops one starting on day 12.
            if (Modelo.FECHAINI != null)
                consulta = consulta.Where(x => Modelo.FECHAINI >= x.FECHAINI);

            // This keeps rows that end on or after the filter date.
            if (Modelo.FECHAFIN != null)
            {
                // A date part equal to DateTime.MinValue counts as unset, so a default DateTime
                // from a form adds no condition.
                if (!Convert.ToDateTime(Modelo.FECHAFIN).Date.Equals(DateTime.MinValue.Date))
                    consulta = consulta.Where(x => Modelo.FECHAFIN <= x.FECHAFIN);
            }

            // This is the same condition as the earlier CODTIPOJORNADA check, so it does not
            // narrow the result further.
            if (Modelo.CODTIPOJORNADA != null)
                consulta = consulta.Where(x => x.CODTIPOJORNADA == Modelo.CODTIPOJORNADA);
            // For the string fields, blank or whitespace-only values count as unset.
            if (!string.IsNullOrWhiteSpace(Modelo.ESTADO))
                consulta = consulta.Where(x => x.ESTADO == Modelo.ESTADO);
            if (!string.IsNullOrWhiteSpace(Modelo.CODCARGOTIPO))
                consulta = consulta.Where(x => x.CODCARGOTIPO == Modelo.CODCARGOTIPO);

            // ToList runs the SQL. The Select after it runs in memory and builds the entities,
            // filling TIPOJORNADA and CARGOTIPO from the joined tables.
            return consulta.ToList().Select(x => new HorarioNormativo_MPP
            {
                CODHORARIONORMATIVO = x.CODHORARIONORMATIVO,
                HORARIONORMATIVO = x.HORARIONORMATIVO,
                CODTIPOJORNADA = x.CODTIPOJORNADA,
                ESTADO = x.ESTADO,
                TIPOJORNADA = x.TIPOJORNADA,
                FECHAINI = x.FECHAINI,
                FECHAFIN = x.FECHAFIN,
                HORAINI = x.HORAINI,
                HORAFIN = x.HORAFIN,
                MININI = x.MININI,
                MINFIN = x.MINFIN,
                CODCARGOTIPO = x.CODCARGOTIPO,
                CARGOTIPO = x.CARGOTIPO,
            }).ToList();
        }

        /// <summary>
        ///     Inserts a object of <see cref="HorarioNormativo_MPP" /> in the database.
        /// </summary>
        /// <param name="Modelo">
        ///     <see cref="HorarioNormativo_MPP" />
        /// </param>        
        public void Insertar(HorarioNormativo_MPP Modelo)
        {
            using (var contexto = new BDContextDistribucionBolsaHoraExtra(Motor))
            {
                // The permission check on HORARIONORMATIVO_TPP with "I" runs before any
                // transaction is opened.
                Motor.Seguridad.Permiso("HORARIONORMATIVO_TPP", "I");
                using (var transaction = contexto.Database.BeginTransaction())
                {
                    // The sequence value overwrites any key the caller set. Because Modelo itself
                    // is changed, the caller can read the new key after the call.
                    var secuencia = Convert.ToDecimal(Motor.ValorSecuencia("HORARIONORMATIVO_TPP"));
                    Modelo.CODHORARIONORMATIVO = secuencia;
                    contexto.HorarioNormativo_MPP.Add(Modelo);
                    contexto.SaveChanges();
                    // If SaveChanges throws, Commit is never reached. Disposing the transaction
                    // then rolls it back, and nothing is inserted.
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Updates the row that has Modelo's key by copying every editable field onto the tracked
        /// entity, with no permission check or explicit transaction.
        /// </summary>
        public HorarioNormativo_MPP Actualizar(HorarioNormativo_MPP Modelo)
        {
            using (var contexto = new BDContextDistribucionBolsaHoraExtra(Motor))
            {
                HorarioNormativo_MPP HorarioNormativo = null;

                // When no row has this key, FirstOrDefault gives null and the next assignment
                // throws NullReferenceException.
                HorarioNormativo = contexto.HorarioNormativo_MPP.FirstOrDefault(x => x.CODHORARIONORMATIVO == Modelo.CODHORARIONORMATIVO);
                HorarioNormativo.CODHORARIONORMATIVO = Modelo.CODHORARIONORMATIVO;
                HorarioNormativo.HORARIONORMATIVO = Modelo.HORARIONORMATIVO;
                HorarioNormativo.CODTIPOJORNADA = Modelo.CODTIPOJORNADA;
                HorarioNormativo.ESTADO = Modelo.ESTADO;
                HorarioNormativo.FECHAINI = Modelo.FECHAINI;
                HorarioNormativo.FECHAFIN = Modelo.FECHAFIN;
                HorarioNormativo.HORAINI = Modelo.HORAINI;
                HorarioNormativo.MININI = Modelo.MININI;
                HorarioNormativo.HORAFIN = Modelo.HORAFIN;
                HorarioNormativo.MINFIN = Modelo.MINFIN;
                HorarioNormativo.CODCARGOTIPO = Modelo.CODCARGOTIPO;
                contexto.SaveChanges();
            }
            // This returns the argument as passed in, not the entity that was reloaded from the
            // database.
            return Modelo;
        }

        /// <summary>
        /// Returns the row with Modelo's key as a filter object. TIPOJORNADA and CARGOTIPO are not
        /// filled because no join is made.
        /// </summary>
        public HorarioNormativoFiltro Seleccionar(HorarioNormativoFiltro Modelo)
        {
            using (var contexto = new BDContextDistribucionBolsaHoraExtra(Motor))
            {
                // A key with no row leaves HL null, and building the result then throws
                // NullReferenceException.
                var HL = contexto.HorarioNormativo_MPP.Where(cc => cc.CODHORARIONORMATIVO == Modelo.CODHORARIONORMATIVO).FirstOrDefault();
                return new HorarioNormativoFiltro
                {
                    CODHORARIONORMATIVO = HL.CODHORARIONORMATIVO,
                    HORARIONORMATIVO = HL.HORARIONORMATIVO,
                    CODTIPOJORNADA = HL.CODTIPOJORNADA,
                    ESTADO = HL.ESTADO,
                    FECHAINI = HL.FECHAINI,
                    FECHAFIN = HL.FECHAFIN,
                    HORAINI = HL.HORAINI,
                    HORAFIN = HL.HORAFIN,
                    MININI = HL.MININI,
                    MINFIN = HL.MINFIN,
                    CODCARGOTIPO = HL.CODCARGOTIPO
                };
            }
        }

        public bool Eliminar(HorarioNormativo_MPP Modelo)
        {
            bool Eliminado = false;
            using (var contexto = new BDContextDistribucionBolsaHoraExtra(Motor))
            {
                using (var transaction = contexto.Database.BeginTransaction())
                {
                    var HorarioNormativo = contexto.HorarioNormativo_MPP.Where(x => x.CODHORARIONORMATIVO == Modelo.CODHORARIONORMATIVO).FirstOrDefault();
                    // When no row matches, HorarioNormativo is null and EF6's Remove throws
                    // ArgumentNullException.
                    contexto.HorarioNormativo_MPP.Remove(HorarioNormativo);
                    contexto.SaveChanges();
                    transaction.Commit();
                    // This is set only after Commit succeeds. Any failure is thrown rather than
                    // returned, so the method in practice returns true or throws.
                    Eliminado = true;
                }
            }
            return Eliminado;
        }

        /// <summary>
        /// Returns every journey-type row, unfiltered and unordered, using the shared context.
        /// </summary>
        public List<TipoJornada_MPP> ObtenerTipoJornada()
        {
            var consulta = (from TP in _contexto.TipoJornada_MPP
                            select TP);
            return consulta.ToList();
        }
        public HorarioNormativo_MPP SeleccionarPorVigencia(HorarioNormativo_MPP Modelo)
        {
            // This finds an active ("A") schedule with the same journey type and cargo type whose
            // start is strictly before Modelo.FECHAINI. FECHAFIN is not checked. With no OrderBy,
            // the database picks which row comes first when several match, and null comes back
            // when none do.
            var consulta = (from HN in _contexto.HorarioNormativo_MPP
                            where HN.CODTIPOJORNADA == Modelo.CODTIPOJORNADA &&
                               HN.CODCARGOTIPO == Modelo.CODCARGOTIPO &&
                               HN.ESTADO == "A" &&
                               Modelo.FECHAINI > HN.FECHAINI
                            select HN).FirstOrDefault();
            return consulta;
        }
        #endregion



        #endregion
    }
}
