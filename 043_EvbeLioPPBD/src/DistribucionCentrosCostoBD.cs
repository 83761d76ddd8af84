/*
 * Reads, inserts, updates and deletes secondary cost-center rows of CENTROCOSTOSECUNDARIO_TPP
 * through Entity Framework contexts. It also checks through raw SQL whether a linkage, cost center
 * and percentage already appear in liquidations in state 'H'. Public operations first ask
 * Motor.Seguridad.Permiso for the table and an action letter (S, I, U, D). Filtro uses one lazily
 * created context held by the instance, while the other methods open and dispose a context per
 * call. Actualizar and Seleccionar look up the employee code of the linkage through VinculacionBD
 * and pass it to Motor.Auditoria.Pista, and Eliminar reaches that audit through Seleccionar.
 */
using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Receives its Motor in the constructor and hands it to BaseBD; every context, permission
    /// check, audit call and command below is built from that same Motor.
    /// </summary>
    public class DistribucionCentrosCostoBD : BaseBD
    {
        /// <summary>
        /// Backing store for BDContexto; stays null until Filtro first reads the property, then is
        /// kept for the life of this instance.
        /// </summary>
        private BDContextoDistribucionCentrosCosto _BDContexto { get; set; }
        private BDContextoDistribucionCentrosCosto BDContexto
        {
            get
            {
                // Created on first use only, so one context is reused by every later Filtro call
                // on the same object, unlike the per-call contexts of the other methods.
                if (_BDContexto == null) _BDContexto = new BDContextoDistribucionCentrosCosto(Motor);
                return _BDContexto;
            }
        }

        public DistribucionCentrosCostoBD(Motor MotorBD)
            : base(MotorBD)
        {

        }
        /// <summary>
        /// Returns rows as CentroCostoSecundario_E; a NUMVINCULACION of zero or less applies no
        /// filter, so every row in the set is returned.
        /// </summary>
        public List<CentroCostoSecundario_E> Filtro(CentroCostoSecundario_MPP Modelo)
        {
            Motor.Seguridad.Permiso("CENTROCOSTOSECUNDARIO_TPP", "S");
            decimal vinculacionCodEmpleado = new decimal();
            if (Modelo.NUMVINCULACION > 0)
            {
                using (VinculacionBD vinculacionBD = new VinculacionBD(Motor))
                {
                    vinculacionCodEmpleado = vinculacionBD.ObtenerCodEmpleado(Modelo.NUMVINCULACION);
                }
            }
            // The query is still an IQueryable here, so the Where added below is composed into the
            // same SQL rather than applied in memory.
            var RetornoConsulta = from CCS in BDContexto.CentroCostoSecundario_MPP
                                  select new
                                  {
                                      CCS.NUMVINCULACION,
                                      CCS.CODCENTROCOSTO,
                                      CCS.PORCENTAJE,
                                      CCS.FECHAINI,
                                      CCS.FECHAFIN,
                                  };
            if (Modelo.NUMVINCULACION > 0)
            {
                // Example: NUMVINCULACION = 7 keeps only rows of linkage 7; with 0 this line is
                // skipped and the query stays unfiltered.
                RetornoConsulta = RetornoConsulta.Where(m => m.NUMVINCULACION == Modelo.NUMVINCULACION);
            }
            // ToList runs the query first, so the copy into CentroCostoSecundario_E is done in
            // memory on the anonymous rows.
            return RetornoConsulta.ToList().Select(x => new CentroCostoSecundario_E
            {
                NUMVINCULACION = x.NUMVINCULACION,
                CODCENTROCOSTO = x.CODCENTROCOSTO,
                PORCENTAJE = x.PORCENTAJE,
                FECHAINI = x.FECHAINI,
                FECHAFIN = x.FECHAFIN ?? null
            }).ToList();
        }

        /// <summary>
        /// Adds the model as a new row and saves it inside an explicit transaction; the permission
        /// check comes after the context is opened but before Add.
        /// </summary>
        public void Insertar(CentroCostoSecundario_MPP Modelo)
        {
            using (BDContextoDistribucionCentrosCosto Entidades = new BDContextoDistribucionCentrosCosto(Motor))
            {
                Motor.Seguridad.Permiso("CENTROCOSTOSECUNDARIO_TPP", "I");
                // SaveChanges runs inside this transaction and only Commit makes it final; leaving
                // the using block without Commit disposes the transaction uncommitted.
                using (var contextTransaction = Entidades.Database.BeginTransaction())
                {
                    Entidades.CentroCostoSecundario_MPP.Add(Modelo);
                    Entidades.SaveChanges();
                    contextTransaction.Commit();
                }
            }

        }
        /// <summary>
        /// Finds the stored row by the model's linkage, cost center and start date, copies cost
        /// center, percentage and both dates onto it, saves, then writes a 'U' audit entry; returns
        /// the same model it was given.
        /// </summary>
        public CentroCostoSecundario_MPP Actualizar(CentroCostoSecundario_MPP Modelo)
        {
            decimal vinculacionCodEmpleado = new decimal();
            using (BDContextoDistribucionCentrosCosto Entidades = new BDContextoDistribucionCentrosCosto(Motor))
            {
                Motor.Seguridad.Permiso("CENTROCOSTOSECUNDARIO_TPP", "U");

                // Text of the incoming model's values; FECHAFIN and Modo are written as "null"
                // when missing.
                string DatosOriginales = "NUMVINCULACION = " + Modelo.NUMVINCULACION +
                            " CODCENTROCOSTO = " + Modelo.CODCENTROCOSTO +
                            " PORCENTAJE = " + Modelo.PORCENTAJE +
                            " FECHAINI = " + Modelo.FECHAINI +
                            " FECHAFIN = " + (!Modelo.FECHAFIN.HasValue ? "null" : Modelo.FECHAFIN.ToString()) +
                            " Modo = " + (Modelo.Modo == null ? "null" : Modelo.Modo);

                // The row is matched on linkage, cost center and start date, as in
                // Seleccionar.
                CentroCostoSecundario_MPP cCT = Entidades.CentroCostoSecundario_MPP.FirstOrDefault(x => x.NUMVINCULACION == Modelo.NUMVINCULACION && x.CODCENTROCOSTO == Modelo.CODCENTROCOSTO && x.FECHAINI == Modelo.FECHAINI);
                // Built from the tracked row before the assignments below, so it holds the values
                // as stored prior to this update.
                string DatosNuevos = "NUMVINCULACION = " + cCT.NUMVINCULACION +
                            " CODCENTROCOSTO = " + cCT.CODCENTROCOSTO +
                            " PORCENTAJE = " + cCT.PORCENTAJE +
                            " FECHAINI = " + cCT.FECHAINI +
                            " FECHAFIN = " + (!cCT.FECHAFIN.HasValue ? "null" : cCT.FECHAFIN.ToString()) +
                            " Modo = " + (cCT.Modo == null ? "null" : cCT.Modo);

                cCT.CODCENTROCOSTO = Modelo.CODCENTROCOSTO;
                cCT.PORCENTAJE = Modelo.PORCENTAJE;
                // CODCENTROCOSTO and FECHAINI were part of the lookup, so these assignments write
                // back the same values the row was matched with.
                cCT.FECHAINI = Modelo.FECHAINI;
                cCT.FECHAFIN = Modelo.FECHAFIN;
                // Saved without an explicit transaction, unlike Insertar and Eliminar; the
                // employee lookup and audit call follow the save.
                Entidades.SaveChanges();

                using (VinculacionBD vinculacionBD = new VinculacionBD(Motor))
                {
                    vinculacionCodEmpleado = vinculacionBD.ObtenerCodEmpleado(Modelo.NUMVINCULACION);
                }
                // Passes the incoming-model text and the pre-update row text, in that order, with
                // module "PP" and action "U".
                Motor.Auditoria.Pista(vinculacionCodEmpleado, "PP", "CENTROCOSTOSECUNDARIO_TPP", "U", DatosOriginales, DatosNuevos);
            }
            return Modelo;
        }
        /// <summary>
        /// Returns the first row matching linkage, cost center and start date and logs an 'S' audit
        /// entry describing it; the row comes from a context disposed on return, so callers receive
        /// a detached entity.
        /// </summary>
        public CentroCostoSecundario_MPP Seleccionar(CentroCostoSecundario_MPP Modelo)
        {
            decimal vinculacionCodEmpleado = new decimal();
            Motor.Seguridad.Permiso("CENTROCOSTOSECUNDARIO_TPP", "S");
            using (BDContextoDistribucionCentrosCosto Entidades = new BDContextoDistribucionCentrosCosto(Motor))
            {
                CentroCostoSecundario_MPP RetornoConsulta = Entidades.CentroCostoSecundario_MPP
                                .Where(cc => cc.NUMVINCULACION == Modelo.NUMVINCULACION
                                && cc.CODCENTROCOSTO == Modelo.CODCENTROCOSTO
                                && cc.FECHAINI == Modelo.FECHAINI).FirstOrDefault();
                using (VinculacionBD vinculacionBD = new VinculacionBD(Motor))
                {
                    vinculacionCodEmpleado = vinculacionBD.ObtenerCodEmpleado(Modelo.NUMVINCULACION);
                }
                    
                string consulta = "NUMVINCULACION = " + RetornoConsulta.NUMVINCULACION +
                            " CODCENTROCOSTO = " + RetornoConsulta.CODCENTROCOSTO +
                            " PORCENTAJE = " + RetornoConsulta.PORCENTAJE +
                            " FECHAINI = " + RetornoConsulta.FECHAINI +
                            " FECHAFIN = " + (!RetornoConsulta.FECHAFIN.HasValue ? "null" : RetornoConsulta.FECHAFIN.ToString()) +
                            " Modo = " + (RetornoConsulta.Modo == null ? "null" : RetornoConsulta.Modo);
                Motor.Auditoria.Pista(vinculacionCodEmpleado, "PP", "CENTROCOSTOSECUNDARIO_TPP", "S", consulta);
                return RetornoConsulta;
            }
        }
        ///<summary>
        ///Método para eliminar un registro en la base
        ///</summary>
        ///<param name="Modelo">Objeto CentroCostoSecundario_MPP</param>
        public bool Eliminar(CentroCostoSecundario_MPP Modelo)
        {
            // A delete needs the 'D' permission checked here and the 'S' checked inside
            // Seleccionar, and also leaves an 'S' audit entry from that call.
            using (BDContextoDistribucionCentrosCosto Entidades = new BDContextoDistribucionCentrosCosto(Motor))
            {
                Motor.Seguridad.Permiso("CENTROCOSTOSECUNDARIO_TPP", "D");
                using (var contextTransaction = Entidades.Database.BeginTransaction())
                {
                    var Entidad = Seleccionar(Modelo);
                    // Seleccionar loaded the row in its own, already disposed context, so it must
                    // be attached to Entidades before Remove can mark it for deletion.
                    Entidades.CentroCostoSecundario_MPP.Attach(Entidad);
                    Entidades.CentroCostoSecundario_MPP.Remove(Entidad);
                    Entidades.SaveChanges();
                    contextTransaction.Commit();
                }
            }
            // Reached only when no exception escapes the block above.
            return true;
        }
        /// <summary>
        /// Returns true when at least one payroll code in state 'H' of Liquidacion_TCL is tied,
        /// through DISTRIBUCIONCENTROCOSTO_TCL, to a CENTROCOSTOSECUNDARIO_TPP row with the given
        /// linkage, cost center and percentage.
        /// </summary>
        public bool ValidacionHistoricos(string Numvinculacion, string CodCentroCosto, decimal Porcentaje)
        {
            decimal resultadoConsulta = 0;
            using (IDbConnection connection = Motor.CrearConnection())
            {
                using (IDbCommand command = Motor.CrearCommand(connection))
                {
                    // The inner query groups by CODNOMINA and ESTADO with ESTADO fixed to 'H', so
                    // the outer COUNT counts distinct payroll codes: three liquidation rows of one
                    // payroll give 1, not 3. CrearParam supplies the placeholder text placed in
                    // the SQL, and the values are bound below under the same names.
                    command.CommandText = "\r\n                                        SELECT COUNT(c.CODNOMINA) FROM \r\n                                        (SELECT\r\n                                        a.CODNOMINA\r\n                                        ,a.ESTADO\r\n                                        FROM Liquidacion_TCL a\r\n                                        INNER JOIN DISTRIBUCIONCENTROCOSTO_TCL b\r\n                                        ON(a.NUMVINCULACION = b.NUMVINCULACION AND a.CODNOMINA = b.CODNOMINA AND a.CODCONCEPTO = b.CODCONCEPTO AND a.FECHAINI = b.FECHAINI AND a.FECHANOMINA = b.FECHANOMINA AND a.CLASECONCEPTO = b.CLASECONCEPTO)\r\n                                        INNER JOIN CENTROCOSTOSECUNDARIO_TPP c ON(c.NUMVINCULACION = b.NUMVINCULACION AND b.CODCENTROCOSTO = c.CODCENTROCOSTO AND b.PORCENTAJEDISTRIBUCION = c.PORCENTAJE)\r\n                                        WHERE b.NUMVINCULACION = " + Motor.CrearParam(command, "NUMVINCULACION") + " AND b.CODCENTROCOSTO=" + Motor.CrearParam(command, "CODCENTROCOSTO") + " AND b.PORCENTAJEDISTRIBUCION=" + Motor.CrearParam(command, "PORCENTAJEDISTRIBUCION") + " AND a.ESTADO = 'H'\r\n                                        GROUP BY\r\n                                        a.CODNOMINA\r\n                                        ,a.ESTADO) c";
                    Motor.ValorParam(command, "NUMVINCULACION", Numvinculacion);
                    Motor.ValorParam(command, "CODCENTROCOSTO", CodCentroCosto);
                    Motor.ValorParam(command, "PORCENTAJEDISTRIBUCION", Porcentaje);
                    // The scalar is turned to text and parsed back with decimal.Parse before being
                    // compared with zero, so any count above zero gives true.
                    resultadoConsulta = decimal.Parse(Motor.LeerEscalar(command, 0).ToString());
                }
                if (resultadoConsulta > 0)
                    return true;
                return false;
            }
        }
    }
}
