/*
 * Reads and writes two related tables: CUENTASCONTABLES_TCL rows keyed by CODCUENTA, and
 * CUENTACONCEPTO_TCL rows that link a concept to an account and are keyed by concept, account,
 * type and sequence. The constructor builds the insert, update and delete commands once, all on
 * one connection. Each write method fills their parameters through Motor.ValorParam, runs them,
 * and records an entry through Motor.Auditoria.Pista. Writes to link rows reload the affected row
 * into the shared dsDatos through SeleccionarCuentasContables and serialize Datos to JSON for that
 * entry, so every select overwrites what an earlier call loaded. Lookup methods run short scalar
 * queries, and the small LsSel subclasses only name a table, key column and text column.
 */
using System;
using System.Linq;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    #region CuentasContablesBD
    /// <summary>
    /// Holds prepared commands and the last loaded result set, so one instance carries state
    /// between calls and should not be shared across concurrent operations.
    /// </summary>
    public class CuentasBD : BaseBD
    {
        /// <summary>
        /// Reused select command whose text and parameters are replaced by every Seleccionar* call;
        /// daDatos wraps it, so CargarDatos runs whatever text was set last.
        /// </summary>
        IDbCommand dcSel = null;
        IDbCommand dcIns = null;
        IDbCommand dcInsCuentaContable = null;
        IDbCommand dcUpd = null;
        IDbCommand dcUpdCuentaContable = null;
        IDbCommand dcDel = null;
        IDbCommand dcDelCuentaContable = null;
        /// <summary>
        /// Shared by the prepared commands and most lookups; SecuenciaCuentaConcepto opens its own
        /// connection instead.
        /// </summary>
        IDbConnection cnBD = null;
        IDbDataAdapter daDatos = null;
        /// <summary>
        /// Null until the first select; Datos reads its "Datos" table, so Datos needs a prior
        /// Seleccionar or SeleccionarCuentasContables call.
        /// </summary>
        DataSet dsDatos = null;
        public DataSet dsFiltro;

        public CuentasBD(Motor MotorBD)
            : base(MotorBD)
        {
            // The connection is created first because every command below is bound to it.
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            dcIns = Motor.CrearCommand(cnBD);
            dcInsCuentaContable = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcUpdCuentaContable = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcDelCuentaContable = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Left blank here; Seleccionar and SeleccionarCuentasContables set the real text
            // before each load.
            dcSel.CommandText = "";

            // Removes one account row by its code.
            dcDel.CommandText = "Delete from CUENTASCONTABLES_TCL " +
                "WHERE CODCUENTA=" + Motor.CrearParam(dcDel, "CODCUENTA");

            // Matches a link row on four key columns. BorrarCuentasContables may append a
            // CODTERCERO condition at run time and relies on these four parameters occupying the
            // first four positions.
            dcDelCuentaContable.CommandText = "DELETE FROM CUENTACONCEPTO_TCL " +
                "WHERE CODCONCEPTO=" + Motor.CrearParam(dcDelCuentaContable, "CODCONCEPTO") +
                " AND CODCUENTA=" + Motor.CrearParam(dcDelCuentaContable, "CODCUENTA") +
                " AND CUENTATIPO=" + Motor.CrearParam(dcDelCuentaContable, "CUENTATIPO") +
                " AND SECUENCIA=" + Motor.CrearParam(dcDelCuentaContable, "SECUENCIA");

            // Inserts a new account row; Insertar writes DBNull for empty options.
            dcIns.CommandText = "INSERT INTO CUENTASCONTABLES_TCL " +
                "(CODCUENTA,CUENTACONTABLE,OPCIONES) " +
                "VALUES (" + Motor.CrearParam(dcIns, "CODCUENTA") + "," +
                Motor.CrearParam(dcIns, "CUENTACONTABLE") + "," +
                Motor.CrearParam(dcIns, "OPCIONES") + ")";

            // Ten columns are inserted and CODTERCERO is not among them, so the Tercero argument
            // of InsertarCuentaConcepto only reaches the select that follows the insert.
            dcInsCuentaContable.CommandText = "INSERT INTO CUENTACONCEPTO_TCL " +
                "(CODCONCEPTO,CODCUENTA,CUENTATIPO,CODESQUEMA,CODAREA,ESPUBLICA,TIPOCONCEPTO,SECUENCIA,CODCENTROCOSTO, CODCLASIFICACIONCUENTA) " +
                "VALUES (" + Motor.CrearParam(dcInsCuentaContable, "CODCONCEPTO") + "," +
                Motor.CrearParam(dcInsCuentaContable, "CODCUENTA") + "," +
                Motor.CrearParam(dcInsCuentaContable, "CUENTATIPO") + "," +
                Motor.CrearParam(dcInsCuentaContable, "CODESQUEMA") + "," +
                Motor.CrearParam(dcInsCuentaContable, "CODAREA") + "," +
                Motor.CrearParam(dcInsCuentaContable, "ESPUBLICA") + "," +
                Motor.CrearParam(dcInsCuentaContable, "TIPOCONCEPTO") + "," +
                Motor.CrearParam(dcInsCuentaContable, "SECUENCIA") + "," +
                Motor.CrearParam(dcInsCuentaContable, "CODCENTROCOSTO") + "," +
                Motor.CrearParam(dcInsCuentaContable, "CODCLASIFICACIONCUENTA") + ")";

            // Updates description and options; the account code is the key and is not changed.
            dcUpd.CommandText = "UPDATE CUENTASCONTABLES_TCL " +
                " SET CUENTACONTABLE=" + Motor.CrearParam(dcUpd, "CUENTACONTABLE") +
                ", OPCIONES=" + Motor.CrearParam(dcUpd, "OPCIONES") +
                " WHERE CODCUENTA=" + Motor.CrearParam(dcUpd, "CODCUENTA");

            // Unlike the insert, this update also sets CODTERCERO; the four key columns in the
            // WHERE clause stay fixed.
            dcUpdCuentaContable.CommandText = "UPDATE CUENTACONCEPTO_TCL " +
                " SET CODESQUEMA=" + Motor.CrearParam(dcUpdCuentaContable, "CODESQUEMA") +
                ", CODTERCERO=" + Motor.CrearParam(dcUpdCuentaContable, "CODTERCERO") +
                ", CODAREA=" + Motor.CrearParam(dcUpdCuentaContable, "CODAREA") +
                ", ESPUBLICA=" + Motor.CrearParam(dcUpdCuentaContable, "ESPUBLICA") +
                ", TIPOCONCEPTO=" + Motor.CrearParam(dcUpdCuentaContable, "TIPOCONCEPTO") +
                ", CODCENTROCOSTO=" + Motor.CrearParam(dcUpdCuentaContable, "CODCENTROCOSTO") +
                ", CODCLASIFICACIONCUENTA=" + Motor.CrearParam(dcUpdCuentaContable, "CODCLASIFICACIONCUENTA") +
                " WHERE CODCONCEPTO=" + Motor.CrearParam(dcUpdCuentaContable, "CODCONCEPTO") +
                " AND CODCUENTA=" + Motor.CrearParam(dcUpdCuentaContable, "CODCUENTA") +
                " AND CUENTATIPO=" + Motor.CrearParam(dcUpdCuentaContable, "CUENTATIPO") +
                " AND SECUENCIA=" + Motor.CrearParam(dcUpdCuentaContable, "SECUENCIA");
        }

        /// <summary>
        /// When disposing, releases the connection and the commands disposed here before base
        /// cleanup; the fields are then cleared on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcSel.Dispose();
                dcIns.Dispose();
                dcInsCuentaContable.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
            }
            cnBD = null;
            dcSel = null;
            dcIns = null;
            dcInsCuentaContable = null;
            dcUpd = null;
            dcDel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates a new command on the shared connection and appends an " AND CODCUENTA = "
        /// condition with its bound value only when the code is not empty. The result is a
        /// condition fragment for a caller to combine, and the caller owns the returned command. A
        /// null code throws at ToString.
        /// </summary>
        public IDbCommand CargarFiltroCuentaContable(string CodCuenta)
        {
            IDbCommand Comando;

            Comando = Motor.CrearCommand(cnBD);
            {
                if (CodCuenta.ToString()!="")
                    Comando.CommandText = Comando.CommandText
                        + " AND CODCUENTA = " + Motor.CrearParam(Comando, "CODCUENTA", CodCuenta.ToString());
            }
            return Comando;
        }

        /// <summary>
        /// Same pattern as CargarFiltroCuentaContable, but the condition is on CODCONCEPTO.
        /// </summary>
        public IDbCommand CargarFiltroCuentaConcepto(string CodConcepto)
        {
            IDbCommand Comando;

            Comando = Motor.CrearCommand(cnBD);
            {
                if (CodConcepto.ToString() != "")
                    Comando.CommandText = Comando.CommandText
                        + " AND CODCONCEPTO = " + Motor.CrearParam(Comando, "CODCONCEPTO", CodConcepto.ToString());
            }
            return Comando;
        }
        /// <summary>
        /// Returns the CUENTACONTABLE stored for the code, converted to text, with "" as
        /// LeerEscalar's second argument.
        /// </summary>
        public string ValidaCuenta(string CodCuenta)
            {
                using (IDbCommand Comando = Motor.CrearCommand(cnBD))
                {
                    Comando.CommandText = "select CUENTACONTABLE from CUENTASCONTABLES_TCL " +
                        " where CODCUENTA=" + Motor.CrearParam(Comando, "CODCUENTA", CodCuenta);
                    return Motor.LeerEscalar(Comando, "").ToString();
                }
            }

        /// <summary>
        /// Looks up the CENTROCOSTO text for a cost-center code in CENTROCOSTO_TPP and returns it
        /// as a string.
        /// </summary>
        public string ValidaCentroCosto(string CodCentroCosto)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "select CENTROCOSTO from CENTROCOSTO_TPP" +
                    " where codcentrocosto=" + Motor.CrearParam(Comando, "CODCENTROCOSTO", CodCentroCosto);
                return Motor.LeerEscalar(Comando, "").ToString();
            }
        }

        /// <summary>
        /// Looks up the TERCERO text for a code in TERCEROS_TCL.
        /// </summary>
        public string ValidaTercero(string CODTERCERO)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "select TERCERO from TERCEROS_TCL" +
                    " where CODTERCERO=" + Motor.CrearParam(Comando, "CODTERCERO", CODTERCERO);
                return Motor.LeerEscalar(Comando, "").ToString();
            }
        }

        /// <summary>
        /// Returns the CODTERCERO currently stored on link rows for the concept and account pair.
        /// SeleccionarCuentasContables uses this value to decide whether to filter by tercero.
        /// </summary>
        public string ValidaTerceroAnt(string CodConcepto, string Cuenta)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "select CODTERCERO from CUENTACONCEPTO_TCL" +
                    " where CODCONCEPTO=" + Motor.CrearParam(Comando, "CODTERCERO", CodConcepto) +
                    " AND CODCUENTA =" + Motor.CrearParam(Comando, "CODCUENTA", Cuenta);
                return Motor.LeerEscalar(Comando, "").ToString();
            }
        }

        /// <summary>
        /// Returns the CONCEPTO text for a concept code.
        /// </summary>
        public string ValidaConcepto(string CodConcepto)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT CONCEPTO FROM CONCEPTO_TCL " +
                    " where CODCONCEPTO=" + Motor.CrearParam(Comando, "CODCONCEPTO", CodConcepto);
                return Motor.LeerEscalar(Comando, "").ToString();
            }
        }

        /// <summary>
        /// The audit description is built before the delete, and the code is also passed as the
        /// entry's first argument.
        /// </summary>
        public void Borrar(string CodCuenta)
        {
            string i_Descripcion = " CodCuenta=" + CodCuenta;
          
            Motor.ValorParam(dcDel, "CodCuenta", CodCuenta);
            
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista(CodCuenta, "CL", "CuentaContable", "D", i_Descripcion);
        }

        /// <summary>
        /// Deletes one link row, optionally narrowed by tercero. It reloads the row first so the
        /// audit entry records what was removed.
        /// </summary>
        public void BorrarCuentasContables(string CodConcepto, string CodCuentaContable,
                                                string CuentaTipo, string Secuencia, string Tercero)
        {
            Motor.ValorParam(dcDelCuentaContable, "CODCONCEPTO", CodConcepto);
            Motor.ValorParam(dcDelCuentaContable, "CODCUENTA", CodCuentaContable);
            Motor.ValorParam(dcDelCuentaContable, "CUENTATIPO", CuentaTipo);
            Motor.ValorParam(dcDelCuentaContable, "SECUENCIA", Secuencia);

            // Drop the CODTERCERO condition and parameter left by an earlier call.
            int i_PosTercero = dcDelCuentaContable.CommandText.IndexOf(" AND CODTERCERO=");
            // Example: text ending "...SECUENCIA=p AND CODTERCERO=q" is cut at " AND CODTERCERO=",
            // which brings it back to the four-key form built in the constructor.
            if (i_PosTercero >= 0)
                dcDelCuentaContable.CommandText = dcDelCuentaContable.CommandText.Substring(0, i_PosTercero);
            // Anything past the four key parameters came from an earlier tercero condition and is
            // removed so the parameter list matches the trimmed text.
            while (dcDelCuentaContable.Parameters.Count > 4)
                dcDelCuentaContable.Parameters.RemoveAt(4);

            // A null or empty tercero leaves the delete on the four keys alone.
            if (!string.IsNullOrEmpty(Tercero))
            {
                dcDelCuentaContable.CommandText += " AND CODTERCERO=" + Motor.CrearParam(dcDelCuentaContable, "CODTERCERO",Tercero);
            }
            
            // The snapshot must be taken before the delete runs; afterwards the row no longer
            // exists and Datos would be empty.
            SeleccionarCuentasContables(CodConcepto, CodCuentaContable,
                                        CuentaTipo, Secuencia, Tercero);
            string j_Registro = Motor.Auditoria.SerializarJson(Datos);
            
            Motor.EjecutarNoQuery(dcDelCuentaContable);
           
            // The serialized pre-delete row is passed as the audit payload.
            Motor.Auditoria.Pista("CL", "CuentaConcepto", "D", "", j_Registro);
        }

        /// <summary>
        /// Loads one account row into the "Datos" table and records a select audit entry.
        /// </summary>
        public void Seleccionar(string CodCuenta)
        {
            dsDatos = new DataSet();
            // dcSel is reused, so parameters left by SeleccionarCuentasContables are cleared
            // first. This query embeds the code as a literal built by Motor.Sql.Cadena instead of
            // binding a parameter.
            dcSel.Parameters.Clear();
            string i_Sql;

            i_Sql = "SELECT CODCUENTA,CUENTACONTABLE,OPCIONES FROM CUENTASCONTABLES_TCL " +
                " WHERE CODCUENTA=" + Motor.Sql.Cadena(CodCuenta);
            dcSel.CommandText = i_Sql;

            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            string i_Filtros = " CodCuenta=" + CodCuenta;
            Motor.Auditoria.Pista("CL", "CuentaContable", "S", i_Filtros);
        }

        /// <summary>
        /// Loads matching link rows into the "Datos" table. It is called by the insert, update and
        /// delete methods to capture before and after images.
        /// </summary>
        public void SeleccionarCuentasContables(string CodConcepto, string CodCuentaContable,
                                                string CuentaTipo, string Secuencia, string Tercero)
        {
            string validaTercrero = string.Empty;
            // A separate instance runs the lookup and is disposed right away, so the shared dcSel
            // and dsDatos of this instance are untouched by it.
            using (CuentasBD cuentasBD = new CuentasBD(Motor))
            {
                validaTercrero = cuentasBD.ValidaTerceroAnt(CodConcepto, CodCuentaContable);
            }
           
            dsDatos = new DataSet();
            // Clears parameters from the previous select before CrearParam adds the new ones.
            dcSel.Parameters.Clear();

            string i_Sql;
                i_Sql = "select CODCONCEPTO,CODCUENTA,CUENTATIPO,CODESQUEMA,CODAREA,ESPUBLICA,TIPOCONCEPTO," +
                    "SECUENCIA,CODCENTROCOSTO, CODTERCERO, CODCLASIFICACIONCUENTA from CUENTACONCEPTO_TCL" +
                    " WHERE CODCONCEPTO=" + Motor.CrearParam(dcSel, "CODCONCEPTO", CodConcepto) +
                    " AND CODCUENTA=" + Motor.Sql.Cadena(CodCuentaContable) +
                    " AND CUENTATIPO=" + Motor.CrearParam(dcSel, "CUENTATIPO", CuentaTipo) +
                    " AND SECUENCIA=" + Motor.CrearParam(dcSel, "SECUENCIA", Secuencia);

                // The tercero condition is added only when a tercero is passed and the stored
                // CODTERCERO is also non-empty. Example: Tercero "T1" with an empty stored value
                // adds no condition, so the row is still found.
                if (Tercero != string.Empty && validaTercrero != string.Empty)
                {
                    i_Sql += " AND CODTERCERO=" + Motor.CrearParam(dcSel, "CODTERCERO", Tercero);
                }

                dcSel.CommandText = i_Sql;
             
                Motor.CargarDatos(dsDatos, daDatos, "Datos");

            // Builds the audit filter text; null concept, account, type or sequence throws at
            // ToString, while a null tercero is written as empty.
            string i_Filtros = " CodConcepto=" + CodConcepto.ToString() +
                        " CodCuentaContable=" + CodCuentaContable.ToString() +
                        " CuentaTipo=" + CuentaTipo.ToString() +
                        " Secuencia=" + Secuencia.ToString() +
                        " CodTercero=" + (Tercero==null?string.Empty:Tercero.ToString());

            Motor.Auditoria.Pista("CL", "CuentaConcepto", "S", i_Filtros);
        }

        /// <summary>
        /// Returns the highest SECUENCIA for a concept and account pair. It uses its own connection
        /// and command, both disposed on exit, and the shared cnBD is not involved.
        /// </summary>
        public decimal SecuenciaCuentaConcepto(string CodConcepto, string CodCuenta)
        {
            using (IDbConnection cnConsulta = Motor.CrearConnection())
            {
                using (IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta))
                {
                    dcConsulta.CommandText = "select MAX(secuencia) from CUENTACONCEPTO_TCL where CODCONCEPTO= " +
                        Motor.CrearParam(dcConsulta, "CodConcepto", CodConcepto) + " and CODCUENTA=" +
                        Motor.CrearParam(dcConsulta, "CodCuenta", CodCuenta);
                    // The scalar is read with 0 as LeerEscalar's second argument and converted
                    // through text; decimal.Parse uses the current culture and throws on text it
                    // cannot parse.
                    decimal i_Secuencia = decimal.Parse(Motor.LeerEscalar(dcConsulta, 0).ToString());
                    return i_Secuencia;
                }
            }
        }

        /// <summary>
        /// A null argument throws while the description is built, before anything is written.
        /// </summary>
        public void Insertar(string CodCuenta, string CuentaContable, string Opciones)
        {
            string i_Descripcion = " CodCuenta=" + CodCuenta.ToString() +
                                   " CuentaContable=" + CuentaContable.ToString() +
                                   " Opciones=" + Opciones.ToString();
            Motor.ValorParam(dcIns, "CODCUENTA", CodCuenta);
            Motor.ValorParam(dcIns, "CUENTACONTABLE", CuentaContable);

            // Empty options are stored as NULL rather than as an empty string.
            if (Opciones==String.Empty)
                Motor.ValorParam(dcIns, "OPCIONES", DBNull.Value);
            else
                Motor.ValorParam(dcIns, "OPCIONES", Opciones);

            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("CL", "CuentaContable", "I", i_Descripcion);
        }

        /// <summary>
        /// Object-typed arguments are passed to the parameters as given, so callers supply
        /// DBNull.Value themselves for missing esquema, area or classification.
        /// </summary>
        public void InsertarCuentaConcepto(string CodConcepto, string CodCuenta,
                          string CuentaTipo, object CodEsquema,
                          object CodArea, string EsPublica, string TipoConcepto,
                          decimal Secuencia, string CodCentroCosto, string Tercero, 
                          object CodClasificacionCuenta)
        {
         
            Motor.ValorParam(dcInsCuentaContable, "CODCONCEPTO", CodConcepto);
            Motor.ValorParam(dcInsCuentaContable, "CODCUENTA", CodCuenta);
            Motor.ValorParam(dcInsCuentaContable, "CUENTATIPO", CuentaTipo);
            Motor.ValorParam(dcInsCuentaContable, "CODESQUEMA", CodEsquema);
            Motor.ValorParam(dcInsCuentaContable, "CODAREA", CodArea);
         
            // Empty text for EsPublica, TipoConcepto or CodCentroCosto becomes NULL; null text
            // does not take these branches.
            if (EsPublica == String.Empty)
                Motor.ValorParam(dcInsCuentaContable, "ESPUBLICA", DBNull.Value);
            else
                Motor.ValorParam(dcInsCuentaContable, "ESPUBLICA", EsPublica);
         
            if (TipoConcepto == String.Empty)
                Motor.ValorParam(dcInsCuentaContable, "TIPOCONCEPTO", DBNull.Value);
            else
                Motor.ValorParam(dcInsCuentaContable, "TIPOCONCEPTO", TipoConcepto);
            
            Motor.ValorParam(dcInsCuentaContable, "SECUENCIA", Secuencia);
            
            if (CodCentroCosto == string.Empty)
                Motor.ValorParam(dcInsCuentaContable, "CODCENTROCOSTO", DBNull.Value);
            else
                Motor.ValorParam(dcInsCuentaContable, "CODCENTROCOSTO", CodCentroCosto);

            Motor.ValorParam(dcInsCuentaContable, "CODCLASIFICACIONCUENTA", CodClasificacionCuenta);

            Motor.EjecutarNoQuery(dcInsCuentaContable);
            
            // Reloads the new row using the sequence as text, so the audit entry stores the
            // inserted record as JSON.
            SeleccionarCuentasContables(CodConcepto, CodCuenta,
                                    CuentaTipo, Secuencia.ToString(), Tercero);
            string j_Registro = Motor.Auditoria.SerializarJson(Datos);
            
            Motor.Auditoria.Pista("CL", "CuentaConcepto", "I", j_Registro);
        }

        /// <summary>
        /// Updates one account row and records the update in the audit log with the code as key.
        /// </summary>
        public void Actualizar(string CodCuenta, string CuentaContable, string Opciones)
        {
            string i_Descripcion;

            i_Descripcion = " CodCuenta=" + CodCuenta.ToString() +
                                    " CuentaContable=" + CuentaContable.ToString() +
                                    " Opciones=" + Opciones.ToString();
            Motor.ValorParam(dcUpd, "CodCuenta", CodCuenta);
            Motor.ValorParam(dcUpd, "CuentaContable", CuentaContable);

            // Empty options are written as NULL.
            if (Opciones == string.Empty)
                Motor.ValorParam(dcUpd, "Opciones", DBNull.Value);
            else
                Motor.ValorParam(dcUpd, "Opciones", Opciones);

            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista(CodCuenta, "CL", "CuentaContable", "U", i_Descripcion);
        }

        /// <summary>
        /// Sets the non-key columns of one link row and audits it with JSON before and after
        /// images.
        /// </summary>
        public void ActualizarCuentaContable(string CodConcepto, string CodCuenta,
                          string CuentaTipo, object CodEsquema,
                          object CodArea, string EsPublica, string TipoConcepto,
                          string Secuencia, string CodCentroCosto, string Tercero, object CodClasificacionCuenta)
        {
           
            Motor.ValorParam(dcUpdCuentaContable, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcUpdCuentaContable, "CodCUenta", CodCuenta);
            Motor.ValorParam(dcUpdCuentaContable, "CuentaTipo", CuentaTipo);
            Motor.ValorParam(dcUpdCuentaContable, "CodEsquema", CodEsquema);
            Motor.ValorParam(dcUpdCuentaContable, "CodArea", CodArea);

            if (EsPublica == String.Empty)
                Motor.ValorParam(dcUpdCuentaContable, "EsPublica", DBNull.Value);
            else
                Motor.ValorParam(dcUpdCuentaContable, "EsPublica", EsPublica);

            if (TipoConcepto == String.Empty)
                Motor.ValorParam(dcUpdCuentaContable, "TipoConcepto", DBNull.Value);
            else
                Motor.ValorParam(dcUpdCuentaContable, "TipoConcepto", TipoConcepto);

            Motor.ValorParam(dcUpdCuentaContable, "Secuencia", Secuencia);

            if (CodCentroCosto == string.Empty)
                Motor.ValorParam(dcUpdCuentaContable, "CodCentroCosto", DBNull.Value);
            else
                Motor.ValorParam(dcUpdCuentaContable, "CodCentroCosto", CodCentroCosto);

            // Empty tercero clears CODTERCERO to NULL.
            if (Tercero == string.Empty)
                Motor.ValorParam(dcUpdCuentaContable, "CodTercero", DBNull.Value);
            else
                Motor.ValorParam(dcUpdCuentaContable, "CodTercero", Tercero);

            Motor.ValorParam(dcUpdCuentaContable, "CodClasificacionCuenta", CodClasificacionCuenta);

            // The before image is read after the parameters are set but before the update runs.
            // The second select after execution gives the after image.
            SeleccionarCuentasContables(CodConcepto, CodCuenta,
                                    CuentaTipo, Secuencia, Tercero);
            string j_Registro = Motor.Auditoria.SerializarJson(Datos);

            Motor.EjecutarNoQuery(dcUpdCuentaContable);
            SeleccionarCuentasContables(CodConcepto, CodCuenta,
                                    CuentaTipo, Secuencia, Tercero);
            string j_RegistroNuevo = Motor.Auditoria.SerializarJson(Datos);
            
            // Pista receives the new image first and the old image second.
            Motor.Auditoria.Pista("CL", "CuentaConcepto", "U", j_RegistroNuevo, j_Registro);
        }

        /// <summary>
        /// Table "Datos" from the last select; it holds the row set loaded by the most recent
        /// Seleccionar* call.
        /// </summary>
        public DataTable Datos { get { return dsDatos.Tables["Datos"]; } }

        /// <summary>
        /// Runs SELECT 1 for the code with 0 as LeerEscalar's second argument, then parses the
        /// result. A value of exactly 1 returns true and any other value returns false.
        /// </summary>
        public Boolean ValidarExistenciaCodConcepto(string CodConcepto)
        {
            using (IDbCommand cmPaso = Motor.CrearCommand(cnBD))
            {
                cmPaso.CommandText = "SELECT 1 FROM CONCEPTO_TCL CCC WHERE CCC.CODCONCEPTO = "
                    + Motor.CrearParam(cmPaso, "CODCONCEPTO", CodConcepto);
                decimal j_conteo = decimal.Parse(Motor.LeerEscalar(cmPaso, 0).ToString());

                if (j_conteo == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same existence test against CENTROCOSTO_TPP.
        /// </summary>
        public Boolean ValidarExistenciaCodCentroCosto(string CodCentroCosto)
        {
            using (IDbCommand cmPaso = Motor.CrearCommand(cnBD))
            {
                cmPaso.CommandText = "SELECT 1 FROM CENTROCOSTO_TPP CCT WHERE CCT.CODCENTROCOSTO = "
                    + Motor.CrearParam(cmPaso, "CODCENTROCOSTO", CodCentroCosto);
                decimal j_conteo = decimal.Parse(Motor.LeerEscalar(cmPaso, 0).ToString());

                if (j_conteo == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same existence test against ESQUEMA_TCL, taking a decimal code.
        /// </summary>
        public Boolean ValidarExistenciaCodEsquema(decimal CodEsquema)
        {
            using (IDbCommand cmPaso = Motor.CrearCommand(cnBD))
            {
                cmPaso.CommandText = "SELECT 1 FROM ESQUEMA_TCL EQM WHERE EQM.CODESQUEMA = "
                    + Motor.CrearParam(cmPaso, "CODESQUEMA", CodEsquema);
                decimal j_conteo = decimal.Parse(Motor.LeerEscalar(cmPaso, 0).ToString());

                if (j_conteo == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same existence test against CLASIFICACIONCUENTA_TCL.
        /// </summary>
        public Boolean ValidarExistenciaCodClasificacionCuenta(decimal CodClasificacionCuenta)
        {
            using (IDbCommand cmPaso = Motor.CrearCommand(cnBD))
            {
                cmPaso.CommandText = "SELECT 1 FROM CLASIFICACIONCUENTA_TCL " +
                                      " WHERE CODCLASIFICACIONCUENTA = "
                                      + Motor.CrearParam(cmPaso, "CODCLASIFICACIONCUENTA", CodClasificacionCuenta);
                decimal j_conteo = decimal.Parse(Motor.LeerEscalar(cmPaso, 0).ToString());

                if (j_conteo == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the account code itself as text when the row is found, with "" as LeerEscalar's
        /// second argument.
        /// </summary>
        public string ExistenciaCodCuentaContable(string sCodCuenta)
        {
            using (IDbCommand cmPaso = Motor.CrearCommand(cnBD))
            {
                cmPaso.CommandText = "SELECT CCT.CODCUENTA FROM CUENTASCONTABLES_TCL CCT WHERE CCT.CODCUENTA = " +
                          Motor.CrearParam(cmPaso, "CODCUENTA", sCodCuenta);
                string CodCuenta = Motor.LeerEscalar(cmPaso, "").ToString();
                return CodCuenta;
            }
        }

        /// <summary>
        /// Concept, account and type are always matched. Each other column is matched only when its
        /// argument is present: DBNull.Value for the object arguments, or "" for the strings, drops
        /// that condition. Example: CodArea = DBNull.Value and TipoConcepto = "" check neither
        /// column.
        /// </summary>
        public bool ExisteCuentaConcepto(string CodConcepto, string CodCuenta, string CuentaTipo,
                                       object CodEsquema, object CodArea, string TipoConcepto,
                                       string CodCentroCosto, string Tercero)
        {
            using (IDbCommand cmPaso = Motor.CrearCommand(cnBD))
            {
                // The verbatim string pieces only add line breaks and spaces between conditions,
                // which the SQL ignores.
                cmPaso.CommandText = "SELECT 1 FROM CUENTACONCEPTO_TCL WHERE CODCONCEPTO = "
                    + Motor.CrearParam(cmPaso, "CodConcepto", CodConcepto)
                    + @"
                     AND CODCUENTA=" + Motor.CrearParam(cmPaso, "CodCuenta", CodCuenta)
                     + @"
                     AND CUENTATIPO=" + Motor.CrearParam(cmPaso, "CuentaTipo", CuentaTipo)
                     + @"
                     " + (CodEsquema == DBNull.Value ? "" : " AND CODESQUEMA=" + Motor.CrearParam(cmPaso, "CodEsquema", CodEsquema))
                     + @"
                     " + (CodArea == DBNull.Value ? "" : " AND CODAREA=" + Motor.CrearParam(cmPaso, "CodArea", CodArea))
                     + @"
                     " + (TipoConcepto == "" ? "" : " AND TIPOCONCEPTO=" + Motor.CrearParam(cmPaso, "TipoConcepto", TipoConcepto))
                     + @"
                     " + (Tercero == "" ? "" : " AND CODTERCERO=" + Motor.CrearParam(cmPaso, "Tercero", Tercero))
                     + @"
                     " + (CodCentroCosto == "" ? "" : " AND CODCENTROCOSTO = " + Motor.CrearParam(cmPaso, "CodCentroCosto", CodCentroCosto));
                // Returns true only when the parsed scalar equals 1.
                decimal j_conteo = decimal.Parse(Motor.LeerEscalar(cmPaso, 0).ToString());

                if (j_conteo == 1) return true;
                 

                 return false;
                 
            }
        }
    }
    #endregion

    #region TipoCuentaLsSel
    /// <summary>
    /// Binds LsSel to CUENTATIPO_TPP with CODCUENTATIPO as key and CUENTATIPO as text;
    /// AgregarItemTodo is set after the base constructor has run.
    /// </summary>
    public class TipoCuentaLsSel : LsSel
    {
        public TipoCuentaLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "CUENTATIPO_TPP", "CODCUENTATIPO", "CUENTATIPO", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
    #endregion

    #region AreaLsSel
    /// <summary>
    /// Binds LsSel to AREA_TPP, using CODAREA as key and AREA as text.
    /// </summary>
    public class AreaLsSel : LsSel
    {
        public AreaLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "AREA_TPP", "CODAREA", "AREA", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
    #endregion

    #region TerceroLsSel
    /// <summary>
    /// Binds LsSel to Terceros_tcl, using CODTERCERO as key and TERCERO as text.
    /// </summary>
    public class TerceroLsSel : LsSel
    {
        public TerceroLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "Terceros_tcl", "CODTERCERO", "TERCERO", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
    #endregion
    #region ClasificacionCuentaLsSel
    /// <summary>
    /// Binds LsSel to CLASIFICACIONCUENTA_TCL, using CODCLASIFICACIONCUENTA as key and DESCRIPCION
    /// as text.
    /// </summary>
    public class ClasificacionCuentaLsSel : LsSel
    {
        public ClasificacionCuentaLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "CLASIFICACIONCUENTA_TCL", "CODCLASIFICACIONCUENTA", "DESCRIPCION", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
    #endregion

}
