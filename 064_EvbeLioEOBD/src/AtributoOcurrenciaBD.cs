/*
 * Data access for the AtributoCargoOcurrencia_TEO table, which links an attribute to a dependency,
 * a company post and an occurrence, plus lookups against Atributo_TEO and related tables. The
 * constructor runs no statement. It builds one connection and five fixed commands, and each call
 * only rebinds their parameters, while every Consultar and Existe method builds a fresh command.
 * Each write and the keyed select first ask Motor.Seguridad for permission and then, after the
 * statement runs, write an audit trail through Motor.Auditoria. Nothing is returned from the
 * loading methods: Seleccionar fills the dataset behind DataSource, and each Consultar method
 * replaces the dataset behind Datos, so callers read those properties after the matching call.
 */
namespace EvbeLio.EO.BD
{
    using System;
    using System.Data;
    using System.Data.Common;
    using EVROLIN.HG.BD;

    /// <summary>
    /// The Motor passed to the constructor goes to BaseBD and is used as Motor by every method here
    /// for connections, parameters, execution, permission checks and auditing.
    /// </summary>
    public class AtributoOcurrenciaBD : BaseBD
    {
        /// <summary>
        /// Receives the rows loaded by Seleccionar; the DataSource property reads its
        /// AtributoCargoOcurrencia_TEO table.
        /// </summary>
        AtributoOcurrenciaDS dsAtributoCargo;
        /// <summary>
        /// This and the next four commands are built once in the constructor and reused, so each
        /// call only rebinds parameter values before running them.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcUpdDatosCargoEmpresa;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Single connection shared by every command created in this class, including the
        /// short-lived ones inside the Existe and Consultar methods.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Scratch command and adapter that each Consultar method overwrites; Seleccionar also
        /// overwrites daDatos.
        /// </summary>
        private IDbCommand dcDatos;
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Assigned only by the Consultar methods here, or by a caller since the field is public;
        /// the Datos property reads its "Datos" table.
        /// </summary>
        public System.Data.DataSet dsDatos;

        /// <summary>
        /// Construye el objeto
        /// </summary>
        public AtributoOcurrenciaBD( EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            dsAtributoCargo = new AtributoOcurrenciaDS();
            // Every command below is created on this one connection.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcUpdDatosCargoEmpresa = Motor.CrearCommand(cnBD);

            // Each CrearParam call registers a named parameter on the command and returns the
            // placeholder text spliced into the SQL. The names given here must match those later
            // passed to ValorParam, or the bound value will not reach the statement.
            // FechaActoAdministrativo and FechaIni are typed as dates, and the other parameters
            // use CrearParam's default type.
            dcIns.CommandText = "Insert into AtributoCargoOcurrencia_TEO(CodDependencia,CodCargoEmpresa,CodOcurrencia,CodAtributo,CodManualCargo,CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo,objActoAdmvo,FechaIni) values(" + Motor.CrearParam(dcIns, "CodDependencia") + "," + Motor.CrearParam(dcIns, "CodCargoEmpresa") + "," + Motor.CrearParam(dcIns, "CodOcurrencia") + "," + Motor.CrearParam(dcIns, "CodAtributo") + "," + Motor.CrearParam(dcIns, "CodManualCargo") + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," + Motor.CrearParam(dcIns, "FechaActoAdministrativo", DbType.Date) + "," + Motor.CrearParam(dcIns, "NumeroActoAdministrativo") + "," + Motor.CrearParam(dcIns, "objActoAdmvo") + "," + Motor.CrearParam(dcIns, "FechaIni", DbType.Date)  + ")";
            // Sets CodAtributo to its own value, so matched rows keep their data; the four key
            // columns select the row.
            dcUpd.CommandText = "Update AtributoCargoOcurrencia_TEO set CodAtributo=CodAtributo " + " where CodDependencia=" + Motor.CrearParam(dcUpd, "CodDependencia") + " And CodCargoEmpresa=" + Motor.CrearParam(dcUpd, "CodCargoEmpresa") + " And CodOcurrencia=" + Motor.CrearParam(dcUpd, "CodOcurrencia") + " And CodAtributo=" + Motor.CrearParam(dcUpd, "CodAtributo");
            dcDel.CommandText = "Delete from AtributoCargoOcurrencia_TEO " + " where " + " CodDependencia=" + Motor.CrearParam(dcDel, "CodDependencia") + " And CodCargoEmpresa=" + Motor.CrearParam(dcDel, "CodCargoEmpresa") + " And CodOcurrencia=" + Motor.CrearParam(dcDel, "CodOcurrencia") + " And CodAtributo=" + Motor.CrearParam(dcDel, "CodAtributo");
            // Reads back only CodAtributo and CodCargoEmpresa of the row that matches all four
            // keys.
            dcSel.CommandText = "Select CodAtributo,CodCargoEmpresa from AtributoCargoOcurrencia_TEO " + " where " + " CodDependencia=" + Motor.CrearParam(dcSel, "CodDependencia") + " And CodCargoEmpresa=" + Motor.CrearParam(dcSel, "CodCargoEmpresa") + " And CodOcurrencia=" + Motor.CrearParam(dcSel, "CodOcurrencia") + " And CodAtributo=" + Motor.CrearParam(dcSel, "CodAtributo");

            // Writes the end date and the administrative act fields of one link. The parameter for
            // the NumeroActoAdministrativo column is named NumActoAdministrativo, which is the
            // name ActualizarDatosCargoEmpresa binds.
            dcUpdDatosCargoEmpresa.CommandText = "Update AtributoCargoOcurrencia_TEO " + " set FechaFin = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "FechaFin", DbType.Date) + ", CodActoAdministrativo = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "CodActoAdministrativo") + ", FechaActoAdministrativo = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "FechaActoAdministrativo", DbType.Date) + ", NumeroActoAdministrativo = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "NumActoAdministrativo") + ", objActoAdmvo = " + Motor.CrearParam(dcUpdDatosCargoEmpresa, "objActoAdmvo") + " where " + " CodDependencia=" + Motor.CrearParam(dcUpdDatosCargoEmpresa, "CodDependencia") + " And CodCargoEmpresa=" + Motor.CrearParam(dcUpdDatosCargoEmpresa, "CodCargoEmpresa") + " And CodOcurrencia=" + Motor.CrearParam(dcUpdDatosCargoEmpresa, "CodOcurrencia") + " And CodAtributo=" + Motor.CrearParam(dcUpdDatosCargoEmpresa, "CodAtributo");
        }

        /// <summary>
        /// Libera memoria asociada al objeto
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The connection, dataset and commands are disposed only on explicit disposal. The
            // fields are set to null in both paths, so later calls on this object meet null
            // references. dcDatos, daDatos and dsDatos are not touched here.
            if ( disposing )
            {
                cnBD.Dispose();
                dsAtributoCargo.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcUpdDatosCargoEmpresa.Dispose();
            }
            cnBD = null;
            dsAtributoCargo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcUpdDatosCargoEmpresa = null;
            // The base class is released last, after this class's own resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserta información
        /// </summary>
        public void Insertar(decimal CodAtributo, string CodCargoEmpresa, string CodDependencia, decimal CodOcurrencia, object FechaIni, object CodManualCargo, object CodActoAdmvo, object oFechaActoAdmvo, object NumActoAdmvo, object objActoAdmvo)
        {
            // Audit text built from the four keys. For example, CodDependencia "D1",
            // CodCargoEmpresa "C7", CodOcurrencia 2 and CodAtributo 15 give " CodDependenciaD1
            // CodCargoEmpresa=C7 CodOcurrencia=2 CodAtributo=15". CodCargoEmpresa must not be
            // null, because ToString is called on it.
            string strPista = " CodDependencia" + CodDependencia + " CodCargoEmpresa=" + CodCargoEmpresa.ToString() + " CodOcurrencia=" + CodOcurrencia.ToString() + " CodAtributo=" + CodAtributo.ToString();
            // The insert permission is checked before any value is bound or the statement runs.
            Motor.Seguridad.Permiso("AtributoCargoOcurrencia", "I");
            Motor.ValorParam(dcIns, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcIns, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcIns, "CodOcurrencia", CodOcurrencia);
            Motor.ValorParam(dcIns, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcIns, "CodManualCargo", CodManualCargo);
            // These four optional act fields become DBNull.Value when null, so their columns are
            // stored as NULL; CodManualCargo and FechaIni are passed as received.
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdmvo?? DBNull.Value);
            Motor.ValorParam(dcIns, "FechaActoAdministrativo", oFechaActoAdmvo?? DBNull.Value);
            Motor.ValorParam(dcIns, "NumeroActoAdministrativo", NumActoAdmvo?? DBNull.Value);
            Motor.ValorParam(dcIns, "objActoAdmvo", objActoAdmvo?? DBNull.Value);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.EjecutarNoQuery(dcIns);
            // The audit entry is written only after EjecutarNoQuery returns; if it throws, no
            // trail is recorded.
            Motor.Auditoria.Pista("EO", "AtributoCargoOcurrencia", "I", strPista);
        }

        /// <summary>
        /// Actualiza información
        /// </summary>
        public void Actualizar(decimal CodAtributo, string CodCargoEmpresa, string CodDependencia, decimal CodOcurrencia)
        {
            string strPista = " CodDependencia" + CodDependencia + " CodCargoEmpresa=" + CodCargoEmpresa.ToString() + " CodOcurrencia=" + CodOcurrencia.ToString() + " CodAtributo=" + CodAtributo.ToString();
            // Uses the same update permission as ActualizarDatosCargoEmpresa.
            Motor.Seguridad.Permiso("AtributoCargoOcurrencia", "U");
            Motor.ValorParam(dcUpd, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcUpd, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcUpd, "CodOcurrencia", CodOcurrencia);
            Motor.ValorParam(dcUpd, "CodAtributo", CodAtributo);
            // Because dcUpd assigns CodAtributo to itself, this run leaves column values as they
            // were; the call still performs the permission check and writes the "U" audit entry.
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("EO", "AtributoCargoOcurrencia", "U", strPista);
        }

        /// <summary>
        /// Amends the link identified by the four keys, storing FechaFin and the administrative act
        /// data under the update permission.
        /// </summary>
        public void ActualizarDatosCargoEmpresa(decimal CodAtributo, string CodCargoEmpresa, string CodDependencia, decimal CodOcurrencia, object FechaFin, object CodActoAdmvo, object FechaActoAdmvo, object NumActoAdmvo, object objActoAdmvo)
        {
            // Same key-based audit text as in Insertar; CodCargoEmpresa must not be null here
            // either.
            string strPista = " CodDependencia" + CodDependencia + " CodCargoEmpresa=" + CodCargoEmpresa.ToString() + " CodOcurrencia=" + CodOcurrencia.ToString() + " CodAtributo=" + CodAtributo.ToString();
            Motor.Seguridad.Permiso("AtributoCargoOcurrencia", "U");
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "CodOcurrencia", CodOcurrencia);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "FechaFin", FechaFin);
            // Only CodActoAdmvo is normalised. Text that is empty or whitespace after ToString,
            // including DBNull.Value whose ToString is empty, is stored as NULL. The argument
            // itself must not be null, because ToString is called on it. The other act fields go
            // through unchanged, whereas Insertar maps null to DBNull.Value.
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "CodActoAdministrativo", string.IsNullOrWhiteSpace(CodActoAdmvo.ToString()) ? DBNull.Value : CodActoAdmvo);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "FechaActoAdministrativo", FechaActoAdmvo);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "NumActoAdministrativo", NumActoAdmvo);
            Motor.ValorParam(dcUpdDatosCargoEmpresa, "objActoAdmvo", objActoAdmvo);
            Motor.EjecutarNoQuery(dcUpdDatosCargoEmpresa);
            Motor.Auditoria.Pista("EO", "AtributoCargoOcurrencia", "U", strPista);
        }

        /// <summary>
        /// Obtiene información
        /// </summary>
        public void Seleccionar(decimal CodAtributo, string CodCargoEmpresa, string CodDependencia, decimal CodOcurrencia)
        {
            string strPista = " CodDependencia" + CodDependencia + " CodCargoEmpresa=" + CodCargoEmpresa.ToString() + " CodOcurrencia=" + CodOcurrencia.ToString() + " CodAtributo=" + CodAtributo.ToString();
            // The select permission ("S") is checked before the keys are bound.
            Motor.Seguridad.Permiso("AtributoCargoOcurrencia", "S");
            Motor.ValorParam(dcSel, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcSel, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcSel, "CodOcurrencia", CodOcurrencia);
            Motor.ValorParam(dcSel, "CodAtributo", CodAtributo);
            // A new adapter is created on every call around the shared dcSel.
            daDatos = Motor.CrearDataAdapter(dcSel);
            // Loads into the AtributoCargoOcurrencia_TEO table of dsAtributoCargo, which
            // DataSource exposes; whether earlier rows are kept or replaced is up to CargarDatos.
            Motor.CargarDatos(dsAtributoCargo, daDatos, "AtributoCargoOcurrencia_TEO");
            Motor.Auditoria.Pista("EO", "AtributoCargoOcurrencia", "S", strPista);
        }

        /// <summary>
        /// Borra información
        /// </summary>
        public void Borrar(decimal CodAtributo, string CodCargoEmpresa, string CodDependencia, decimal CodOcurrencia)
        {
            string strPista = " CodDependencia" + CodDependencia + " CodCargoEmpresa=" + CodCargoEmpresa.ToString() + " CodOcurrencia=" + CodOcurrencia.ToString() + " CodAtributo=" + CodAtributo.ToString();
            // The delete permission is checked before the keys are bound.
            Motor.Seguridad.Permiso("AtributoCargoOcurrencia", "D");
            Motor.ValorParam(dcDel, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcDel, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcDel, "CodOcurrencia", CodOcurrencia);
            Motor.ValorParam(dcDel, "CodAtributo", CodAtributo);
            // Removes every row that matches all four keys.
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("EO", "AtributoCargoOcurrencia", "D", strPista);
        }

        /// <summary>
        /// Counts links for the four keys whatever their FechaFin. The argument order here puts
        /// CodDependencia before CodCargoEmpresa, unlike the other methods in this class.
        /// </summary>
        public bool ExisteAtributoXCargo(decimal CodAtributo, string CodDependencia, string CodCargoEmpresa, decimal CodOcurrencia)
        {
            decimal decExiste;
            // Short-lived command on the shared connection, disposed by the using block once the
            // scalar is read.
            using (IDbCommand dbcComando = Motor.CrearCommand(cnBD))
            {
                dbcComando.CommandText = "SELECT count(*) FROM AtributoCargoOcurrencia_TEO WHERE CODATRIBUTO=" + Motor.CrearParam(dbcComando, "CodAtributo", CodAtributo) + " AND CodDependencia=" + Motor.CrearParam(dbcComando, "CodDependencia", CodDependencia) + " AND CodCargoEmpresa=" + Motor.CrearParam(dbcComando, "CodcargoEmpresa", CodCargoEmpresa) + " AND CodOcurrencia=" + Motor.CrearParam(dbcComando, "CodOcurrencia", CodOcurrencia);
                // LeerEscalar is given 0 as its second argument, and its result is converted to
                // decimal before the comparison.
                decExiste = Convert.ToDecimal(Motor.LeerEscalar(dbcComando, 0));
            }
            // Any count above zero means the link exists, open or closed.
            if (decExiste > 0)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Lists Atributo_TEO entries whose name and code contain the given text. It leaves out any
        /// attribute that already has an open link (FechaFin null) to this dependency, post and
        /// occurrence.
        /// </summary>
        public void ConsultarAtributosTipoTodosGrupoTodos(string CodDependencia, string CodCargoEmpresa, decimal CodOcurrencia, string Atributo, string CodAtributo)
        {
            // A fresh command is created per call; the dcDatos field is overwritten and then
            // disposed at the end.
            dcDatos = Motor.CrearCommand(cnBD);
            // The name and code filters use bound parameters. Dependency and post are embedded
            // through Motor.Sql.Cadena, and the occurrence is embedded with decimal.ToString. For
            // example, Atributo "LID" and CodAtributo "" give patterns "%LID%" and "%%", and the
            // latter matches every non-null code. The search text is used as given, while the
            // column is uppercased.
            string sentencia = "Select CodAtributo, Atributo From Atributo_TEO A " + "Where upper (Atributo) like " + Motor.CrearParam(dcDatos, "Atributo", "%" + Atributo + "%") + " and CodAtributo like " + Motor.CrearParam(dcDatos, "CodAtributo", "%" + CodAtributo + "%") + " and not exists (select * from AtributoCargoOcurrencia_TEO C " + "Where A.CodAtributo = C.CodAtributo and " + "C.CodDependencia= " + Motor.Sql.Cadena(CodDependencia) + " and " + "c.CodCargoEmpresa = " + Motor.Sql.Cadena(CodCargoEmpresa) + " and c.CodOcurrencia = " + CodOcurrencia.ToString() + " and " + "c.FechaFin is null)";
            dsDatos = new DataSet();
            // The adapter is created before CommandText is set, so this order relies on the
            // adapter using this same command object when it runs.
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = sentencia;
            // Results go to the table "Datos", which the Datos property reads.
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            // dsDatos is disposed, but the field keeps the reference, and Datos reads from it
            // afterwards.
            dsDatos.Dispose();
        }

        /// <summary>
        /// Same search, narrowed to one attribute group. The exclusion differs from
        /// ConsultarAtributosTipoTodosGrupoTodos: it drops attributes with any link, open or
        /// closed, to this dependency and occurrence, and only when the post also exists in
        /// CargoEmpresa_TPP.
        /// </summary>
        public void ConsultarAtributosTipoTodos(string CodDependencia, string CodCargoEmpresa, decimal CodOcurrencia, decimal GrupoAtributo, string Atributo, string CodAtributo)
        {
            dcDatos = Motor.CrearCommand(cnBD);
            // GrupoAtributo is embedded as text; for example, 4 gives "CodAtributoGrupo = 4".
            string sentencia = "Select CodAtributo, Atributo From Atributo_TEO A " + "Where CodAtributoGrupo = " + GrupoAtributo.ToString() + " and " + "upper (Atributo) like " + Motor.CrearParam(dcDatos, "Atributo", "%" + Atributo + "%") + "  and CodAtributo like " + Motor.CrearParam(dcDatos, "CodAtributo", "%" + CodAtributo + "%") + " and not exists (select * from AtributoCargoOcurrencia_TEO C " + "Where A.CodAtributo = C.CodAtributo and exists (select * from CargoEmpresa_TPP E Where C.CodCargoEmpresa = E.CodCargoEmpresa and E.CodCargoEmpresa =" + Motor.Sql.Cadena(CodCargoEmpresa) + ")  and C.CodDependencia= " + Motor.Sql.Cadena(CodDependencia) + " and " + "c.CodOcurrencia = " + CodOcurrencia.ToString() + ")";
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = sentencia;
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }

        /// <summary>
        /// Consulta los atributos
        /// </summary>
        public void ConsultarAtributos(string CodAtributo, string Atributo, string GrupoAtributo, string TipoAtributo)
        {
            // Unlike the other Consultar methods, this search applies no exclusion of attributes
            // already linked to a post.
            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);

            // The "1=1" lets each optional filter below be appended with a leading AND, whichever
            // of them apply.
            dcDatos.CommandText = @"SELECT
                                        CODATRIBUTO, 
                                        ATRIBUTO
                                        FROM
                                        ATRIBUTO_TEO A 
                                        WHERE
                                        1=1 ";

            // A filter is added only when its argument is not exactly the empty string. A
            // space-only value still filters as "% %", and a null argument fails on the Equals
            // call. For example, CodAtributo "12" with the rest empty adds one CODATRIBUTO LIKE
            // condition bound to "%12%".
            if (!CodAtributo.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                dcDatos.CommandText += " AND CODATRIBUTO LIKE " + Motor.CrearParam(dcDatos, "CodAtributo", "%" + CodAtributo + "%");

            // The text is uppercased before wrapping so it matches UPPER(ATRIBUTO); for example,
            // "lid" becomes "%LID%".
            if (!Atributo.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                dcDatos.CommandText += " AND UPPER (ATRIBUTO) LIKE " + Motor.CrearParam(dcDatos, "Atributo", "%" + Atributo.ToUpper() + "%");

            // Type and group are exact matches, bound as string parameters.
            if (!TipoAtributo.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                dcDatos.CommandText += " AND CODATRIBUTOTIPO = " + Motor.CrearParam(dcDatos, "TipoAtributo", TipoAtributo);

            if (!GrupoAtributo.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                dcDatos.CommandText += " AND CODATRIBUTOGRUPO = " + Motor.CrearParam(dcDatos, "GrupoAtributo", GrupoAtributo);

            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }


        /// <summary>
        /// Obtener atributos
        /// </summary>
        public void ConsultarAtributosGrupoTodos(string CodDependencia, string CodCargoEmpresa, decimal CodOcurrencia, decimal TipoAtributo, string Atributo, string CodAtributo)
        {
            // Same as ConsultarAtributosTipoTodos, except that it filters on the attribute type
            // (CodAtributoTipo) instead of the group.
            dcDatos = Motor.CrearCommand(cnBD);
            string sentencia = "Select CodAtributo, Atributo From Atributo_TEO A " + "Where CodAtributoTipo = " + TipoAtributo.ToString() + " and " + "upper (Atributo) like " + Motor.CrearParam(dcDatos, "Atributo", "%" + Atributo + "%") + " and CodAtributo like " + Motor.CrearParam(dcDatos, "CodAtributo", "%" + CodAtributo + "%") + " and not exists (select * from AtributoCargoOcurrencia_TEO C " + "Where A.CodAtributo = C.CodAtributo and exists (select * from CargoEmpresa_TPP E Where C.CodCargoEmpresa = E.CodCargoEmpresa and E.CodCargoEmpresa =" + Motor.Sql.Cadena(CodCargoEmpresa) + ")  and C.CodDependencia= " + Motor.Sql.Cadena(CodDependencia) + " and " + "c.CodOcurrencia = " + CodOcurrencia.ToString() + ")";
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = sentencia;
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }

        /// <summary>
        /// Obtener atributos
        /// </summary>
        public void ConsultarAtributosTipoEspecificoGrupoEspecifico(string CodDependencia, string CodCargoEmpresa, decimal CodOcurrencia, decimal TipoAtributo, decimal GrupoAtributo, string Atributo, string CodAtributo)
        {
            // Requires both the type and the group to match, with the same name and code patterns
            // and the same exclusion of attributes linked to this post.
            dcDatos = Motor.CrearCommand(cnBD);
            string sentencia = "Select CodAtributo, Atributo From Atributo_TEO A " + "Where CodAtributoTipo = " + TipoAtributo.ToString() + " and CodAtributoGrupo = " + GrupoAtributo.ToString() + " and " + "upper (Atributo) like " + Motor.CrearParam(dcDatos, "Atributo", "%" + Atributo + "%") + " and CodAtributo like " + Motor.CrearParam(dcDatos, "CodAtributo", "%" + CodAtributo + "%") + " and not exists (select * from AtributoCargoOcurrencia_TEO C " + "Where A.CodAtributo = C.CodAtributo and exists (select * from CargoEmpresa_TPP E Where C.CodCargoEmpresa = E.CodCargoEmpresa and E.CodCargoEmpresa =" + Motor.Sql.Cadena(CodCargoEmpresa) + ")  and C.CodDependencia= " + Motor.Sql.Cadena(CodDependencia) + " and " + "c.CodOcurrencia = " + CodOcurrencia.ToString() + ")";
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = sentencia;
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }

        /// <summary>
        /// Consulta los atributos del cargo
        /// </summary>
        public void ConsultarAtributosAsignados(string CodDependencia, string CodCargoEmpresa, decimal CodOcurrencia)
        {
            // Open links (FechaFin null) of one dependency, post and occurrence, joined to
            // Atributo_TEO for the name and ordered by FechaIni, earliest first. All values are
            // embedded in the text, and no parameter is bound.
            string sentencia = "SELECT C.CodAtributo,A.Atributo,C.FechaFin,C.CodManualCargo,C.CodActoAdministrativo,C.FechaActoAdministrativo,C.NumeroActoAdministrativo,C.objActoAdmvo FROM AtributoCargoOcurrencia_TEO C, Atributo_TEO A " + "where C.CodAtributo = A.CodAtributo  and C.CodDependencia= " + Motor.Sql.Cadena(CodDependencia) + " and " + "c.CodCargoEmpresa = " + Motor.Sql.Cadena(CodCargoEmpresa) + " and c.CodOcurrencia = " + CodOcurrencia.ToString() + " and " + "c.FechaFin is null order by c.fechaini";
            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = sentencia;
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }

        /// <summary>
        /// Consulta los atributos del cargo actualizado
        /// </summary>
        public void ConsultarAtributosActualizado(string CodDependencia, string CodCargoEmpresa, decimal CodOcurrencia)
        {
            // Only CodCargoEmpresa is a bound parameter; dependency and occurrence are embedded in
            // the text.
            dcDatos = Motor.CrearCommand(cnBD);
            // The CASE labels each row: both dates null gives Asignados, FechaFin set gives
            // Eliminado, otherwise Actualizado. This method keeps Actualizado, which means
            // FechaIni set and FechaFin null. The CodManualCargo column comes back only when the
            // code exists in MANUALCARGO_TEO. The codactoadministrativo column holds the
            // ACTOADMINISTRATIVO text, not the code.
            string sentencia = "select C.CodAtributo,A.Atributo, " + Motor.Sql.ConvDate4("C.FechaIni") + " FechaIni, " + Motor.Sql.ConvDate4("C.FechaFin") +
                "FechaFin , (select CODMANUALCARGO from MANUALCARGO_TEO where CodManualCargo = c.CodManualCargo) CodManualCargo" +
                ",(select ACTOADMINISTRATIVO from ACTOADMINISTRATIVO_TH where CODACTOADMINISTRATIVO = c.codactoadministrativo) codactoadministrativo" +
                ",C.FechaActoAdministrativo,C.NumeroActoAdministrativo,C.objActoAdmvo " +
                "From AtributoCargoOcurrencia_TEO C, Atributo_TEO A where C.CodAtributo = A.CodAtributo and C.CodCargoEmpresa=" + Motor.CrearParam(dcDatos, "CodCargoEmpresa", CodCargoEmpresa) + " " +
                " and (CASE WHEN c.FechaIni is null and c.FechaFin is null THEN 'Asignados' ELSE CASE WHEN c.FechaFin is not null THEN 'Eliminado' ELSE CASE WHEN c.FechaIni is not null and c.FechaFin is null then 'Actualizado' ELSE 'Actualizado' END END END) in ('Actualizado') "
                         + "and C.CodDependencia= " + Motor.Sql.Cadena(CodDependencia)
                         + " and c.CodOcurrencia = " + CodOcurrencia.ToString();
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = sentencia;
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            dcDatos.Dispose();
            dsDatos.Dispose();
        }

        /// <summary>
        /// Consulta los atributos del cargo eliminados
        /// </summary>
        public void ConsultarAtributosEliminados(string CodDependencia, string CodCargoEmpresa, decimal CodOcurrencia)
        {
            dcDatos = Motor.CrearCommand(cnBD);
            // Same query shape as ConsultarAtributosActualizado, but it keeps the Eliminado label,
            // which means every row with FechaFin set, whatever its FechaIni.
            string sentencia = "select C.CodAtributo,A.Atributo, " + Motor.Sql.ConvDate4("C.FechaIni") + " FechaIni, " + Motor.Sql.ConvDate4("C.FechaFin") +
                "FechaFin ,(select CODMANUALCARGO from MANUALCARGO_TEO where CodManualCargo = c.CodManualCargo) CodManualCargo" +
                ",(select ACTOADMINISTRATIVO from ACTOADMINISTRATIVO_TH where CODACTOADMINISTRATIVO = c.codactoadministrativo) codactoadministrativo" +
                ",C.FechaActoAdministrativo,C.NumeroActoAdministrativo,C.objActoAdmvo " +
                "From AtributoCargoOcurrencia_TEO C, Atributo_TEO A where C.CodAtributo = A.CodAtributo and C.CodCargoEmpresa=" + Motor.CrearParam(dcDatos, "CodCargoEmpresa", CodCargoEmpresa) + " " +
                " and (CASE WHEN c.FechaIni is null and c.FechaFin is null THEN 'Asignados' ELSE CASE WHEN c.FechaFin is not null THEN 'Eliminado' ELSE CASE WHEN c.FechaIni is not null and c.FechaFin is null then 'Actualizado' ELSE 'Actualizado' END END END) in ('Eliminado') "
                         + "and C.CodDependencia= " + Motor.Sql.Cadena(CodDependencia)
                         + " and c.CodOcurrencia = " + CodOcurrencia.ToString();
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);
            dcDatos.CommandText = sentencia;
            
            Motor.CargarDatos(dsDatos, daDatos, "Datos");
            
            dcDatos.Dispose();
            dsDatos.Dispose();
        }

        /// <summary>
        /// Returns the CargoEmpresa text for a post code. Convert.ToString turns a null or DBNull
        /// result into an empty string.
        /// </summary>
        public string ConsultarCargo(string Codigo)
        {
            using (IDbCommand dbcComando = Motor.CrearCommand(cnBD))
            {
                dbcComando.CommandText = "Select CargoEmpresa from CargoEmpresa_TPP where CodCargoEmpresa=" + Motor.CrearParam(dbcComando, "CodCargoEmpresa", Codigo);
                return Convert.ToString(Motor.LeerEscalar(dbcComando, string.Empty));
            }
        }

        /// <summary>
        /// Reads valor from CARGOEMPRESANIVEL_TEO for a post at one level. NIVEL is compared as
        /// quoted text; for example, codNivel 3 gives NIVEL = '3'. GROUP BY valor returns each
        /// distinct value once.
        /// </summary>
        public string consultarCodependencia(string CodCargo, decimal codNivel)
        {
            using (IDbCommand dbcComando = Motor.CrearCommand(cnBD))
            {
                dbcComando.CommandText = "select valor from CARGOEMPRESANIVEL_TEO where codcargoempresa = " + Motor.CrearParam(dbcComando, "CodCargo", CodCargo) + " and NIVEL = '" + codNivel.ToString() + "' group by valor";
                return Convert.ToString(Motor.LeerEscalar(dbcComando, string.Empty));
            }
        }

        /// <summary>
        /// Obtiene el DataSource
        /// </summary>
        public System.Data.DataTable DataSource
        {
            // Reads the table that Seleccionar loads into dsAtributoCargo.
            get { return dsAtributoCargo.Tables["AtributoCargoOcurrencia_TEO"]; }
        }

        /// <summary>
        /// Obtiene los datos consultados
        /// </summary>
        public System.Data.DataTable Datos
        {
            // Returns whatever the last Consultar call loaded. Until one runs, dsDatos is null
            // unless a caller set it, so reading this property earlier dereferences null.
            get { return dsDatos.Tables["Datos"]; }
        }
        /// <summary>
        /// Counts links for the four keys. With esNuevoModelo true, only open rows (FECHAFIN IS
        /// NULL) are counted; with false, closed rows count too.
        /// </summary>
        public bool ExisteAtributoCargoEmpresaAbierto(decimal CodAtributo, string CodCargoEmpresa, string CodDependencia, decimal CodOcurrencia, bool esNuevoModelo)
        {
            decimal decExiste;
            using (IDbCommand dbcComando = Motor.CrearCommand(cnBD))
            {
                // The open-row condition is appended after the last placeholder; with
                // esNuevoModelo false, the statement ends at the CODOCURRENCIA parameter.
                dbcComando.CommandText = "SELECT COUNT(*) FROM AtributoCargoOcurrencia_TEO WHERE CODDEPENDENCIA=" + Motor.CrearParam(dbcComando, "CODDEPENDENCIA", CodDependencia) + " AND CODATRIBUTO=" + Motor.CrearParam(dbcComando, "CODATRIBUTO", CodAtributo) + " AND CODCARGOEMPRESA=" + Motor.CrearParam(dbcComando, "CODCARGOEMPRESA", CodCargoEmpresa) + " AND CODOCURRENCIA = " + Motor.CrearParam(dbcComando, "CODOCURRENCIA", CodOcurrencia) +
                    (esNuevoModelo ? " AND FECHAFIN IS NULL" : string.Empty);

                decExiste = Convert.ToDecimal(Motor.LeerEscalar(dbcComando, 0));
            }
            // True when one or more rows match. Zero rows give false.
            if (decExiste >= 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Looks for a link with the four keys whose FechaIni equals the given date, whether it is
        /// open or closed.
        /// </summary>
        public bool ExisteAtributosAbiertosXFecha(decimal CodAtributo, DateTime FechaIni, string CodCargoEmpresa, string CodDependencia, decimal CodOcurrencia)
        {
            decimal decExiste;
            using (IDbCommand dbcComando = Motor.CrearCommand(cnBD))
            {
                dbcComando.CommandText = "SELECT COUNT(*) FROM AtributoCargoOcurrencia_TEO WHERE CODDEPENDENCIA=" + Motor.CrearParam(dbcComando, "CODDEPENDENCIA", CodDependencia) + " AND CODATRIBUTO=" + Motor.CrearParam(dbcComando, "CODATRIBUTO", CodAtributo) + " AND CODCARGOEMPRESA=" + Motor.CrearParam(dbcComando, "CODCARGOEMPRESA", CodCargoEmpresa) + " AND CODOCURRENCIA = " + Motor.CrearParam(dbcComando, "CODOCURRENCIA", CodOcurrencia) + " AND FECHAINI = " + Motor.CrearParam(dbcComando, "FechaIni", FechaIni);

                decExiste = Convert.ToDecimal(Motor.LeerEscalar(dbcComando, 0));
            }
            // Returns true only when exactly one row matches; zero rows, or two or more, give
            // false.
            if (decExiste == 1)
                return true;
            else
                return false;
        }
    }
}
