/*
 * Reads the configuration that maps query results onto destination fields for a person type, and
 * runs those configured queries. It then writes Empleado, Vinculacion, VinculacionDet, Pension,
 * Pensionado and PensionadoRepresentante rows through one shared Entity Framework context.
 * ObtenerResultadoConsulta turns each result row into column-name-to-text values tagged with a
 * type. The Obtener...Max helpers read current maxima and lookup values through commands built
 * from Motor, not through the context. To group several inserts, a caller starts the context
 * transaction first, then confirms it or cancels it.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using FendaNo.Modelo.Pensionado;
using PasoAPensionadoValor_M = FendaNo.Modelo.PE.TO.PasoAPensionadoValor_M_TO;
using Pension_MPP = EvbeLio.PP.Modelo.Pension_MPP;
using VinculacionDet_MPP = EvbeLio.PP.Modelo.VinculacionDet_MPP;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;

namespace EvbeLio.PE.BD
{
    public class PasoANominaPensionadoBD : BaseBD
    {
        /// <summary>
        /// The single context behind every LINQ query, insert and single-argument EjecutarQuery.
        /// Dispose releases it and sets it to null.
        /// </summary>
        private PensionadoContexto _pensionadoContexto;
        /// <summary>
        /// Set only by IniciarTransaccionPensionadoContexto and reset to null after a commit or
        /// rollback, so null means no transaction is open on the context.
        /// </summary>
        DbContextTransaction _transactionPensionado;
        #region Class Members

        public PasoANominaPensionadoBD(Motor motor) : base(motor)
        {
            _pensionadoContexto = new PensionadoContexto(this.Motor);
        }

        #endregion

        #region Metodos Publicos
        #region Override Methods

        /// <summary>
        /// The context is released only when disposing is true, but the field is set to null in
        /// both cases before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pensionadoContexto.Dispose();
            }

            _pensionadoContexto = null;
            base.Dispose(disposing);
        }

        #endregion
        #region Transacciones Contexto
        public void IniciarTransaccionPensionadoContexto()
        {
            // While this transaction is open, SaveChanges in the Insertar methods and the
            // single-argument EjecutarQuery run inside it on the same context.
            _transactionPensionado = _pensionadoContexto.Database.BeginTransaction();
        }

        public void ConfirmarTransaccionPensionadoContexto()
        {
            // Because the calls are null-conditional, confirming with no open transaction does
            // nothing. Resetting the field lets a new transaction be started later.
            _transactionPensionado?.Commit();
            _transactionPensionado?.Dispose();
            _transactionPensionado = null;
        }

        public void CancelarTransaccionPensionadoContexto()
        {
            // Rolls back every save made on the context since the transaction began. As with
            // confirming, this does nothing when no transaction is open.
            _transactionPensionado?.Rollback();
            _transactionPensionado?.Dispose();
            _transactionPensionado = null;
        }
        #endregion

        #region Seleccionar

        /// <summary>
        /// Configuración del paso a nómina de un tipo de persona ("DOC" o "BEN"): cada campo destino con su
        /// destino, la consulta de la que toma el valor y la consulta base del destino (null si no tienen).
        /// </summary>
        public List<FendaNo.Modelo.PE.TO.PasoAPensionado_M_TO> SeleccionarPasoAPensionadoConfiguracion(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, string tipoPersona, decimal codTipoTramite)
        {
            // Destino and detail rows are inner-joined on all five key columns, so a destino
            // without detail rows gives no result. The two DefaultIfEmpty sub-queries act as left
            // joins, and there is one result for each matching detail row.
            return (from d in _pensionadoContexto.PasoAPensionadoDestino_MPP
                    join dd in _pensionadoContexto.PasoAPensionadoDestinoDet_MPP
                        on new { d.CODTIPOPRESTACIONLIQ, d.CODTIPOPRESTACION, d.TIPOPERSONA, d.DESTINO, d.CODTIPOTRAMITE }
                        equals new { dd.CODTIPOPRESTACIONLIQ, dd.CODTIPOPRESTACION, dd.TIPOPERSONA, dd.DESTINO, dd.CODTIPOTRAMITE }
                    from c in _pensionadoContexto.PasoAPensionadoConsulta_MPP.Where(c => c.CODPASOAPENSIONADOCONSULTA == dd.CODPASOAPENSIONADOCONSULTA).DefaultIfEmpty()
                    from cb in _pensionadoContexto.PasoAPensionadoConsulta_MPP.Where(cb => cb.CODPASOAPENSIONADOCONSULTA == d.CODCONSULTABASE).DefaultIfEmpty()
                    where d.CODTIPOPRESTACIONLIQ == codTipoPrestacionLiq && d.CODTIPOPRESTACION == codTipoPrestacion
                          && d.TIPOPERSONA == tipoPersona && d.CODTIPOTRAMITE == codTipoTramite
                    select new FendaNo.Modelo.PE.TO.PasoAPensionado_M_TO
                    {
                        PasoAPensionadoDestino = d,
                        PasoAPensionadoDestinoDet = dd,
                        PasoAPensionadoConsulta = c,
                        ConsultaBase = cb
                    }).ToList();
        }

        /// <summary>
        /// Runs a configured SQL text after substituting parameters and returns one dictionary per
        /// row. Each value carries text plus a type tag: N for decimal, F for date, C for anything
        /// else, and NULL for a database null.
        /// </summary>
        public List<Dictionary<string, PasoAPensionadoValor_M>> ObtenerResultadoConsulta(string consulta, Dictionary<string, string> parametros, string formatoFecha)
        {
            List<Dictionary<string, PasoAPensionadoValor_M>> lista = new List<Dictionary<string, PasoAPensionadoValor_M>>();
            PasoAPensionadoValor_M valor;
            using (var conexion = Motor.CrearConnection())
            {
                conexion.Open();
                using (var comando = Motor.CrearCommand(conexion))
                {
                    // Parameters are plain text replacements applied in the dictionary's
                    // enumeration order, wherever the key appears. For example, key :EMP with
                    // value 15 turns WHERE COD = :EMP into WHERE COD = 15.
                    foreach (KeyValuePair<string, string> parametro in parametros)
                        consulta = consulta.Replace(parametro.Key, parametro.Value);

                    comando.CommandText = consulta;
                    using (IDataReader dr = comando.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            Dictionary<string, PasoAPensionadoValor_M> fila = new Dictionary<string, PasoAPensionadoValor_M>();
                            for (int i = 0; i < dr.FieldCount; i++)
                            {
                                if (dr.IsDBNull(i))
                                    valor = new PasoAPensionadoValor_M { Valor = "NULL", TipoValor = "NULL" };
                                else
                                {
                                    // Decimals use the current culture's ToString and then have
                                    // commas changed to dots, so 1234,5 becomes 1234.5. Dates use
                                    // formatoFecha, and every other type uses its own ToString.
                                    if (dr.GetFieldType(i) == typeof(decimal))
                                        valor = new PasoAPensionadoValor_M { Valor = dr.GetDecimal(i).ToString().Replace(",", "."), TipoValor = "N" };
                                    else if (!dr.IsDBNull(i) && dr.GetFieldType(i) == typeof(DateTime))
                                        valor = new PasoAPensionadoValor_M { Valor = dr.GetDateTime(i).ToString(formatoFecha), TipoValor = "F" };
                                    else
                                        valor = new PasoAPensionadoValor_M { Valor = dr.GetValue(i).ToString(), TipoValor = "C" };
                                }
                                // Keys are upper-cased with the invariant culture. Two columns
                                // whose names match after upper-casing make Add throw.
                                fila.Add(dr.GetName(i).ToUpperInvariant(), valor);
                            }
                            lista.Add(fila);
                        }
                    }
                }
            }

            return lista;
        }

        #endregion
        #region Insertar

        /// <summary>
        /// Each Insertar method adds one entity and calls SaveChanges at once. With no transaction
        /// open, that row is committed by itself, along with any other pending changes in the
        /// shared context.
        /// </summary>
        public void InsertarPensionadoEmpleado(Empleado_MPP modelo)
        {
            _pensionadoContexto.Empleado_MPP.Add(modelo);
            _pensionadoContexto.SaveChanges();
        }
        public void InsertarPensionadoVinculacion(Vinculacion_MPP modelo)
        {
            _pensionadoContexto.Vinculacion_MPP.Add(modelo);
            _pensionadoContexto.SaveChanges();
        }
        public void InsertarPensionadoVinculacionDetalle(VinculacionDet_MPP modelo)
        {
            _pensionadoContexto.VinculacionDet_MPP.Add(modelo);
            _pensionadoContexto.SaveChanges();
        }
        public void InsertarPension(Pension_MPP modelo)
        {
            _pensionadoContexto.Pension_MPP.Add(modelo);
            _pensionadoContexto.SaveChanges();
        }
        public void InsertarPensionado(Pensionado_MPP modelo)
        {
            _pensionadoContexto.Pensionado_MPP.Add(modelo);
            _pensionadoContexto.SaveChanges();
        }
        public void InsertarPensionadoRepresentante(PensionadoRepresentante_MPP modelo)
        {
            _pensionadoContexto.PensionadoRepresentante_MPP.Add(modelo);
            _pensionadoContexto.SaveChanges();
        }
        #endregion

        public decimal ObtenerCodEmpleadoMax()
        {
            using (var conexion = Motor.CrearConnection())
            using (var comando = Motor.CrearCommand(conexion))
            {
                // The helpers below open their own command from Motor and turn the scalar into a
                // decimal with Convert.ToDecimal. 0m is passed to LeerEscalar as its default
                // argument.
                comando.CommandText = "SELECT MAX(CODEMPLEADO) CODEMPLEADO FROM EMPLEADO_TPP";
                return Convert.ToDecimal(Motor.LeerEscalar(comando, 0m));
            }
        }
        public decimal ObtenerNumVinculacionMax(decimal codEmpleado)
        {
            using (var conexion = Motor.CrearConnection())
            using (var comando = Motor.CrearCommand(conexion))
            {
                // The return value of CrearParam is joined into the WHERE clause, binding
                // codEmpleado to the command instead of writing the number into the text.
                comando.CommandText = "SELECT MAX(NUMVINCULACION) NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO = " + Motor.CrearParam(comando, "codEmpleado", codEmpleado);
                return Convert.ToDecimal(Motor.LeerEscalar(comando, 0m));
            }
        }
        /// <summary>
        /// Unlike the other helpers, this one opens the connection itself and closes it in finally.
        /// It returns null rather than an empty list when the employee has no VINCULACION_TPP rows,
        /// so callers must check for null.
        /// </summary>
        public List<decimal> ObtenerNumVinculacionLista(decimal codEmpleado)
        {
            using (var conexion = Motor.CrearConnection())
            {
                try
                {
                    using (var comando = Motor.CrearCommand(conexion))
                    {
                        comando.CommandText = "SELECT NUMVINCULACION NUMVINCULACION FROM VINCULACION_TPP WHERE CODEMPLEADO = " + Motor.CrearParam(comando, "codEmpleado", codEmpleado);
                        conexion.Open();
                        using (var reader = comando.ExecuteReader())
                        {
                            List<decimal> valoreslista = new List<decimal>();
                            while (reader.Read())
                            {
                                valoreslista.Add(reader.GetDecimal(0));
                            }
                            
                            return valoreslista.Count > 0 ? valoreslista : null;
                        }
                    }
                }
                finally
                {
                    if (conexion.State == ConnectionState.Open) conexion.Close();
                }
            }
        }
        public decimal ObtenerVinculacionDetMax(decimal numVinculacion)
        {
            using (var conexion = Motor.CrearConnection())
            using (var comando = Motor.CrearCommand(conexion))
            {
                comando.CommandText = "SELECT MAX(VINCULACIONDET) VINCULACIONDET FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = " + Motor.CrearParam(comando, "numVinculacion", numVinculacion);
                return Convert.ToDecimal(Motor.LeerEscalar(comando, 0m));
            }
        }
        public decimal ObtenerCodPensionMax()
        { 
            using (var conexion = Motor.CrearConnection())
            using (var comando = Motor.CrearCommand(conexion))
            {

                // PENCONMIN is read with "5000000" as its default argument, and the result is the
                // larger of that value and the table maximum. For example, a configured 100 with a
                // maximum of 40 returns 100, and with a maximum of 250 it returns 250.
                decimal strValor = Convert.ToDecimal(Motor.LeerConfiguracion2("PENCONMIN", "5000000"));
                comando.CommandText = "SELECT MAX(CODPENSION) CODPENSION FROM PENSION_TPP";
                decimal valor = Convert.ToDecimal(Motor.LeerEscalar(comando, 0m));
                valor = valor >= strValor ? valor : strValor;
                return valor;
            }
        }
        public decimal ObtenerNumEmbargoMax(decimal numVinculacion)
        {
            using (var conexion = Motor.CrearConnection())
            using (var comando = Motor.CrearCommand(conexion))
            {
                comando.CommandText = "SELECT MAX(NUMEMBARGO) NUMEMBARGO FROM EMBARGO_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(comando, "numVinculacion", numVinculacion);
                return Convert.ToDecimal(Motor.LeerEscalar(comando, 0m));
            }
        }
        public decimal ObtenerSecuenciaNovPeriodicaMax(decimal numVinculacion, string codConcepto)
        {
            using (var conexion = Motor.CrearConnection())
            using (var comando = Motor.CrearCommand(conexion))
            {
                // The maximum is taken within one vinculacion and one concept, so each pair of
                // values keeps its own sequence.
                comando.CommandText = "SELECT MAX(SECUENCIANOVPERIODICA) SECUENCIANOVPERIODICA FROM NOVPERIODICA_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(comando, "numVinculacion", numVinculacion) + " AND CODCONCEPTO = " + Motor.CrearParam(comando, "codConcepto", codConcepto);
                return Convert.ToDecimal(Motor.LeerEscalar(comando, 0m));
            }
        }
        public bool ExisteEmpleado(decimal codTipoDocumento, string numDocumento)
        {
            using (var conexion = Motor.CrearConnection())
            using (var comando = Motor.CrearCommand(conexion))
            {
                // Motor.Sql.Numero(1) supplies the literal selected for a matching row. The result
                // is true only when the scalar converts to 1.
                comando.CommandText = "SELECT " + Motor.Sql.Numero(1) + " EXISTE FROM EMPLEADO_TPP WHERE CODTIPODOCUMENTO = " + Motor.CrearParam(comando, "codTipoDocumento", codTipoDocumento) + " AND NUMDOCUMENTO = " + Motor.CrearParam(comando, "numDocumento", numDocumento);
                return Convert.ToDecimal(Motor.LeerEscalar(comando, 0m)) == 1;
            }
        }
        public decimal? ObtenerCodEmpleado(decimal codTipoDocumento, string numDocumento)
        {
            using (var conexion = Motor.CrearConnection())
            using (var comando = Motor.CrearCommand(conexion))
            {
                comando.CommandText = "SELECT CODEMPLEADO FROM EMPLEADO_TPP WHERE CODTIPODOCUMENTO = " + Motor.CrearParam(comando, "codTipoDocumento", codTipoDocumento) + " AND NUMDOCUMENTO = " + Motor.CrearParam(comando, "numDocumento", numDocumento);
                // The scalar is compared as text with "0", which is also the default passed in. So
                // both that default and a stored code of 0 return null, and any other text is
                // parsed with Convert.ToDecimal.
                string valor = Motor.LeerEscalar(comando, "0").ToString();
                if (valor != "0")
                    return Convert.ToDecimal(valor);

                return null;
            }
        }

        public void EjecutarQuery(string query)
        {
            // Runs on the shared context, so it becomes part of the open transaction if one was
            // started.
            _pensionadoContexto.Database.ExecuteSqlCommand(query);
        }

        public void EjecutarQuery(string query, Motor motor)
        {
            // Runs on a new context for the given motor that is disposed immediately afterwards.
            // It is therefore separate from _pensionadoContexto and its transaction.
            using (var datos = new PensionadoContexto(motor))
            {
                datos.Database.ExecuteSqlCommand(query);
            }
        }

        public bool Existe(string tabla, string where)
        {
            using (var conexion = Motor.CrearConnection())
            using (var comando = Motor.CrearCommand(conexion))
            {
                // The table name and condition are joined into the SQL as given. The result is
                // true only when the scalar read back is the string "1".
                comando.CommandText = "SELECT '1' VALOR FROM " + tabla + " WHERE " + where;
                return Motor.LeerEscalar(comando, "0").ToString() == "1";
            }
        }

        public List<PasoAPensionadoTabla_MPP> SeleccionarPasoAPensionadoTablaLista()
        {
            // Loads the whole PasoAPensionadoTabla_MPP set into memory with no filter.
            return _pensionadoContexto.PasoAPensionadoTabla_MPP.ToList();
        }
        public decimal ObtenerCodCuentaBancariaMax()
        {
            using (var conexion = Motor.CrearConnection())
            using (var comando = Motor.CrearCommand(conexion))
            {
                comando.CommandText = "SELECT MAX(CODCUENTABANCARIA) CODPENSION FROM CUENTASBANCARIAS_TPP";
                return Convert.ToDecimal(Motor.LeerEscalar(comando, 0m));
            }
        }
        public Pension_MPP ObtenerPensionXNumVinculacion(decimal numVinculacion)
        {
            // Pension is inner-joined to Pensionado on CODPENSION and filtered by the Pensionado's
            // NUMVINCULACION. No ordering is applied, so when there are several matches it is not
            // fixed which Pension comes first, and null is returned when there is none.
            Pension_MPP Entidad = _pensionadoContexto.Pension_MPP
                .Join(_pensionadoContexto.Pensionado_MPP, p => p.CODPENSION, pt => pt.CODPENSION, (p, pt) => new { p, pt })
                .Where(x => x.pt.NUMVINCULACION == numVinculacion)
                .Select(x => x.p)
                .FirstOrDefault();

            return Entidad;
        }
        public Pension_MPP SeleccionarPensionXIdentificador(decimal identificador)
        {
            // FirstOrDefault returns null when no Pension has this IDENTIFICADOR, so callers must
            // check the result.
            Pension_MPP Entidad = _pensionadoContexto.Pension_MPP.FirstOrDefault(x => x.IDENTIFICADOR == identificador);

            return Entidad;
        }
        public Pensionado_MPP SeleccionarPensionadoXCodPension(decimal codPension)
        {
            // Returns the first Pensionado linked to this CODPENSION, or null when none exists.
            Pensionado_MPP Entidad = _pensionadoContexto.Pensionado_MPP.FirstOrDefault(x => x.CODPENSION == codPension);

            return Entidad;
        }
        public Empleado_MPP SeleccionarEmpleado(decimal codEmpleado)
        {
            // Returns null when no employee has this CODEMPLEADO.
            Empleado_MPP Entidad = _pensionadoContexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);

            return Entidad;
        }
        #endregion
    }
}
