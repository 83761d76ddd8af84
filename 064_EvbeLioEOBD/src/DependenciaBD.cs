/*
 * Reads and writes rows of Dependencia_TEO through the Motor object it is given, and answers
 * lookup questions about dependencies, their types, structures, administrative acts and alternate
 * codes. The constructor builds fixed insert, update, child-update, delete and select commands on
 * one shared connection. Each write method sets those commands' parameters by name, runs the
 * command, then records an audit entry through Motor.Auditoria.Pista. Seleccionar loads one row
 * into an internal dataset that DataSource exposes, so it must run before DataSource is read. The
 * remaining methods build single queries and turn the one scalar each returns into a bool or a
 * string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    /// <summary>
    /// The prepared commands are built once per instance and reused by every call, and they all run
    /// on the connection held in cnBD.
    /// </summary>
    public class DependenciaBD : BaseBD
    {
        /// <summary>
        /// Filled by Seleccionar and read back through DataSource.
        /// </summary>
        private DependenciaDS dsDependencia;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcUpdHijos;
        IDbCommand dcDel;
        IDbCommand dcSel;
        /// <summary>
        /// Shared by the fixed commands and by every ad hoc command the query methods create.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Wraps dcSel, so filling through it runs the select with whatever CodDependencia value
        /// Seleccionar last set.
        /// </summary>
        IDbDataAdapter daDatos;
		public DependenciaBD(Motor MotorBD) : base (MotorBD)
		{	
			dsDependencia = new DependenciaDS(); 
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcUpdHijos = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);			
			daDatos = Motor.CrearDataAdapter(dcSel);
			// Each CrearParam result is spliced into the SQL text under a name that ValorParam
			// later uses to set the value. The insert lists 16 columns, including
			// CodEmpleadoResponsable, and its three date columns are created with DbType.Date.
			dcIns.CommandText = "Insert into Dependencia_TEO(CodDependencia,Dependencia,CodPadre,Nivel,EsGrupo,CodEstructura,CodDependenciaTipo,Activa,FechaIni,FechaFin,Obs,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero,CodAlterno,CodEmpleadoResponsable) values(" + this.Motor.CrearParam(dcIns,"CodDependencia") + "," + this.Motor.CrearParam(dcIns,"Dependencia") + "," + this.Motor.CrearParam(dcIns,"CodPadre") + "," + this.Motor.CrearParam(dcIns,"Nivel") + "," + this.Motor.CrearParam(dcIns,"EsGrupo") + "," + this.Motor.CrearParam(dcIns,"CodEstructura") + "," + this.Motor.CrearParam(dcIns,"CodDependenciaTipo") + "," + this.Motor.CrearParam(dcIns,"Activa") + "," + this.Motor.CrearParam(dcIns,"FechaIni", DbType.Date, 0) + "," + this.Motor.CrearParam(dcIns,"FechaFin", DbType.Date, 0) + "," + this.Motor.CrearParam(dcIns,"Obs") + "," + this.Motor.CrearParam(dcIns,"CodActoAdministrativo") + "," + this.Motor.CrearParam(dcIns,"ActoAdministrativoFecha",DbType.Date,0) + "," + this.Motor.CrearParam(dcIns,"ActoAdministrativoNumero") + "," + this.Motor.CrearParam(dcIns,"CodAlterno") + "," + this.Motor.CrearParam(dcIns,"CodEmpleadoResponsable") + ")"; 
			// Sets every column except the key and CodEmpleadoResponsable, so Actualizar leaves
			// the stored responsible employee as it is.
			dcUpd.CommandText = "Update Dependencia_TEO set Dependencia=" + this.Motor.CrearParam(dcUpd,"Dependencia") + ",CodPadre=" + this.Motor.CrearParam(dcUpd,"CodPadre") + ",Nivel=" + this.Motor.CrearParam(dcUpd,"Nivel") + ",EsGrupo=" + this.Motor.CrearParam(dcUpd,"EsGrupo") + ",CodEstructura=" + this.Motor.CrearParam(dcUpd,"CodEstructura") + ",CodDependenciaTipo=" + this.Motor.CrearParam(dcUpd,"CodDependenciaTipo") + ",Activa=" + this.Motor.CrearParam(dcUpd,"Activa") + ",FechaIni=" + this.Motor.CrearParam(dcUpd,"FechaIni", DbType.Date, 0) + ",FechaFin=" + this.Motor.CrearParam(dcUpd,"FechaFin", DbType.Date, 0) + ",Obs=" + this.Motor.CrearParam(dcUpd,"Obs") + ",CodActoAdministrativo=" + this.Motor.CrearParam(dcUpd,"CodActoAdministrativo") + ",ActoAdministrativoFecha=" + this.Motor.CrearParam(dcUpd,"ActoAdministrativoFecha",DbType.Date,0) + ",ActoAdministrativoNumero=" + this.Motor.CrearParam(dcUpd,"ActoAdministrativoNumero") + ",CodAlterno=" + this.Motor.CrearParam(dcUpd,"CodAlterno") + " where CodDependencia=" + this.Motor.CrearParam(dcUpd,"CodDependencia"); 
			// The match is LIKE rather than equality, so the value passed as CodDependencia acts
			// as a pattern against CodPadre.
			dcUpdHijos.CommandText = "Update Dependencia_TEO set Activa=" + this.Motor.CrearParam(dcUpdHijos,"Activa") + " where CodPadre like " + this.Motor.CrearParam(dcUpdHijos,"CodDependencia"); 
			dcDel.CommandText = "Delete from Dependencia_TEO " + " where CodDependencia=" + this.Motor.CrearParam(dcDel,"CodDependencia"); 
			// Returns 15 columns for the single key passed to Seleccionar; CodEmpleadoResponsable
			// is not among them.
			dcSel.CommandText = "Select CodDependencia,Dependencia,CodPadre,Nivel,EsGrupo,CodEstructura,CodDependenciaTipo,Activa,FechaIni,FechaFin,Obs,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero,CodAlterno" + " from Dependencia_TEO " + " where CodDependencia=" + this.Motor.CrearParam(dcSel,"CodDependencia");
		}	
		/// <summary>
		/// When disposing is true it releases the connection, the dataset and the five commands.
		/// The fields are nulled in either case, so any later call on this instance throws a
		/// NullReferenceException.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                cnBD.Dispose();
                dsDependencia.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcUpdHijos.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsDependencia = null;
            dcIns = null;
            dcUpd = null;
            dcUpdHijos = null;
            dcDel = null;
            dcSel = null;

			// The base class is disposed last, after this class has released its own objects.
			base.Dispose(disposing);
		}

        public void Insertar(string CodDependencia, string Dependencia, object CodPadre, decimal Nivel, string EsGrupo, string CodEstructura, decimal CodDependenciaTipo, string Activa, DateTime FechaIni, object FechaFin, object Obs, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object CodAlterno, object oCodEmpleadoResponsable) 
		{ 
			// The audit text is built from every argument except oCodEmpleadoResponsable. Calling
			// ToString on a null object argument throws here, before the permission call and the
			// insert. An absent value must therefore arrive as DBNull.Value, whose text is empty.
			string sPista = " CodDependencia=" + CodDependencia.ToString() + " Dependencia=" + Dependencia.ToString() + " CodPadre=" + CodPadre.ToString() + " Nivel=" + Nivel.ToString() + " EsGrupo=" + EsGrupo.ToString() + " CodEstructura=" + CodEstructura.ToString() + " CodDependenciaTipo=" + CodDependenciaTipo.ToString() + " Activa=" + Activa.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " Obs=" + Obs.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() + " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString() + " CodAlterno=" + CodAlterno.ToString(); 
			// The permission call for action "I" runs before any parameter is set or the insert
			// runs.
			Motor.Seguridad.Permiso("Dependencia", "I");
			Motor.ValorParam(dcIns, "CodDependencia", CodDependencia);			
			Motor.ValorParam(dcIns, "Dependencia", Dependencia);			
			Motor.ValorParam(dcIns, "CodPadre", CodPadre);			
			Motor.ValorParam(dcIns, "Nivel", Nivel);			
			Motor.ValorParam(dcIns, "EsGrupo", EsGrupo);			
			Motor.ValorParam(dcIns, "CodEstructura", CodEstructura);			
			Motor.ValorParam(dcIns, "CodDependenciaTipo", CodDependenciaTipo);			
			Motor.ValorParam(dcIns, "Activa", Activa);			
			Motor.ValorParam(dcIns, "FechaIni", FechaIni);			
			Motor.ValorParam(dcIns, "FechaFin", FechaFin);			
			Motor.ValorParam(dcIns, "Obs", Obs);			
			Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);			
			Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);			
			Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);			
			Motor.ValorParam(dcIns, "CodAlterno", CodAlterno);
            Motor.ValorParam(dcIns, "CodEmpleadoResponsable", oCodEmpleadoResponsable);
            // Pista is reached only after EjecutarNoQuery returns, so an exception from the insert
            // leaves no audit entry.
            Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("EO", "Dependencia", "I", sPista);		}

        public void Actualizar(string CodDependencia, string Dependencia, object CodPadre, decimal Nivel, string EsGrupo, string CodEstructura, decimal CodDependenciaTipo, string Activa, DateTime FechaIni, object FechaFin, object Obs, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object CodAlterno) 
		{ 
			// As in Insertar, a null object argument throws while this text is built, before
			// anything is written.
			string sPista = " CodDependencia=" + CodDependencia.ToString() + " Dependencia=" + Dependencia.ToString() + " CodPadre=" + CodPadre.ToString() + " Nivel=" + Nivel.ToString() + " EsGrupo=" + EsGrupo.ToString() + " CodEstructura=" + CodEstructura.ToString() + " CodDependenciaTipo=" + CodDependenciaTipo.ToString() + " Activa=" + Activa.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " Obs=" + Obs.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() + " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString() + " CodAlterno=" + CodAlterno.ToString(); 
			// The permission call for "U" comes before both the row update and the cascade.
			Motor.Seguridad.Permiso("Dependencia", "U");	
			Motor.ValorParam(dcUpd, "CodDependencia", CodDependencia);			
			Motor.ValorParam(dcUpd, "Dependencia", Dependencia);			
			Motor.ValorParam(dcUpd, "CodPadre", CodPadre);			
			Motor.ValorParam(dcUpd, "Nivel", Nivel);			
			Motor.ValorParam(dcUpd, "EsGrupo", EsGrupo);			
			Motor.ValorParam(dcUpd, "CodEstructura", CodEstructura);			
			Motor.ValorParam(dcUpd, "CodDependenciaTipo", CodDependenciaTipo);			
			Motor.ValorParam(dcUpd, "Activa", Activa);			
			Motor.ValorParam(dcUpd, "FechaIni", FechaIni);			
			Motor.ValorParam(dcUpd, "FechaFin", FechaFin);			
			Motor.ValorParam(dcUpd, "Obs", Obs);			
			Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);			
			Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);			
			Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);			
			Motor.ValorParam(dcUpd, "CodAlterno", CodAlterno);
            Motor.EjecutarNoQuery(dcUpd);
						// The cascade runs on every call, even when Activa did not change, and it
						// comes after the row itself is written. With code 0102 the pattern
						// becomes 0102%, so Activa is set on every row whose CodPadre begins with
						// 0102.
						Motor.ValorParam(dcUpdHijos, "Activa", Activa);			
			Motor.ValorParam(dcUpdHijos, "CodDependencia", CodDependencia + "%");
            Motor.EjecutarNoQuery(dcUpdHijos);
            // A single audit entry covers both the row update and the cascade.
            Motor.Auditoria.Pista("EO", "Dependencia", "U", sPista);		}	

        /// <summary>
        /// Builds an UPDATE that sets only the columns whose argument is non-null, not DBNull and
        /// not blank, so omitted values keep their stored contents.
        /// </summary>
        public void ActualizarSoloValoresValidos(string CodDependencia, object Dependencia, object CodPadre, object Nivel, object EsGrupo, object CodEstructura, object CodDependenciaTipo, object Activa, object FechaIni, object FechaFin, object Obs, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object CodAlterno)
        {
            // Concatenating objects directly turns null into empty text, so only a null
            // CodDependencia throws here.
            string sPista = " CodDependencia=" + CodDependencia.ToString() + " Dependencia=" + Dependencia + " CodPadre=" + CodPadre + " Nivel=" + Nivel + " EsGrupo=" + EsGrupo + " CodEstructura=" + CodEstructura + " CodDependenciaTipo=" + CodDependenciaTipo + " Activa=" + Activa + " FechaIni=" + FechaIni + " FechaFin=" + FechaFin + " Obs=" + Obs + " CodActoAdministrativo=" + CodActoAdministrativo + " ActoAdministrativoFecha=" + ActoAdministrativoFecha + " ActoAdministrativoNumero=" + ActoAdministrativoNumero + " CodAlterno=" + CodAlterno;

            // A new command is created on each call because the SET list changes from call to
            // call; it is disposed at the end of the method.
            IDbCommand dcUpdate = Motor.CrearCommand(cnBD);
            string sSaltoLinea = System.Environment.NewLine;
            string Comando = "UPDATE DEPENDENCIA_TEO "+ sSaltoLinea + " SET ";
            // This no-op assignment gives the SET list a first item, so each optional column can
            // be appended with a leading comma and the statement stays valid when no column
            // qualifies. With only Nivel = 3 the list becomes CODDEPENDENCIA = CODDEPENDENCIA,
            // NIVEL = its parameter.
            string Campos = " CODDEPENDENCIA = CODDEPENDENCIA ";
            string Where = sSaltoLinea + " WHERE CODDEPENDENCIA = " + Motor.CrearParam(dcUpdate, "CODDEPENDENCIA", CodDependencia);

            if ((Dependencia != null && Dependencia != DBNull.Value ) && !string.IsNullOrWhiteSpace(Dependencia.ToString()))
                Campos = Campos + "," + sSaltoLinea + " DEPENDENCIA = " + Motor.CrearParam(dcUpdate, "DEPENDENCIA", Dependencia);
            if ((CodPadre != null && CodPadre != DBNull.Value) && !string.IsNullOrWhiteSpace(CodPadre.ToString()))
            {
                // The literal text NULL is the only way to clear this column: it is turned into
                // DBNull.Value, while null, DBNull or blank input skips the column. CodPadre
                // "NULL" writes a database null, and CodPadre "" leaves CODPADRE untouched.
                if (CodPadre.ToString().Equals("NULL"))
                    CodPadre = DBNull.Value;
                Campos = Campos + "," + sSaltoLinea + " CODPADRE = " + Motor.CrearParam(dcUpdate, "CODPADRE", CodPadre);
            }
            // Nivel through FechaIni have no NULL conversion, so the text NULL would be sent for
            // them as it is.
            if ((Nivel != null && Nivel != DBNull.Value) && !string.IsNullOrWhiteSpace(Nivel.ToString()))
                Campos = Campos + "," + sSaltoLinea + " NIVEL = " + Motor.CrearParam(dcUpdate, "NIVEL", Nivel);
            if ((EsGrupo != null && EsGrupo != DBNull.Value) && !string.IsNullOrWhiteSpace(EsGrupo.ToString()))
                Campos = Campos + "," + sSaltoLinea + " ESGRUPO = " + Motor.CrearParam(dcUpdate, "ESGRUPO", EsGrupo);
            if ((CodEstructura != null && CodEstructura != DBNull.Value) && !string.IsNullOrWhiteSpace(CodEstructura.ToString()))
                Campos = Campos + "," + sSaltoLinea + " CODESTRUCTURA = " + Motor.CrearParam(dcUpdate, "CODESTRUCTURA", CodEstructura);
            if ((CodDependenciaTipo != null && CodDependenciaTipo != DBNull.Value) && !string.IsNullOrWhiteSpace(CodDependenciaTipo.ToString()))
                Campos = Campos + "," + sSaltoLinea + " CODDEPENDENCIATIPO = " + Motor.CrearParam(dcUpdate, "CODDEPENDENCIATIPO", CodDependenciaTipo);
            if ((Activa != null && Activa != DBNull.Value) && !string.IsNullOrWhiteSpace(Activa.ToString()))
                Campos = Campos + "," + sSaltoLinea + " ACTIVA = " + Motor.CrearParam(dcUpdate, "ACTIVA", Activa);
            if ((FechaIni != null && FechaIni != DBNull.Value) && !string.IsNullOrWhiteSpace(FechaIni.ToString()))
                Campos = Campos + "," + sSaltoLinea + " FECHAINI = " + Motor.CrearParam(dcUpdate, "FECHAINI", FechaIni);
            if ((FechaFin != null && FechaFin != DBNull.Value) && !string.IsNullOrWhiteSpace(FechaFin.ToString()))
            {
                // FechaFin and every column after it follow the same rule as CodPadre, where the
                // text NULL is turned into DBNull.Value.
                if (FechaFin.ToString().Equals("NULL"))
                    FechaFin = DBNull.Value;
                Campos = Campos + "," + sSaltoLinea + " FECHAFIN = " + Motor.CrearParam(dcUpdate, "FECHAFIN", FechaFin);
            }
            if ((Obs != null && Obs != DBNull.Value) && !string.IsNullOrWhiteSpace(Obs.ToString()))
            {
                if (Obs.ToString().Equals("NULL"))
                    Obs = DBNull.Value;
                Campos = Campos + "," + sSaltoLinea + " OBS = " + Motor.CrearParam(dcUpdate, "OBS", Obs);
            }
            if ((CodActoAdministrativo != null && CodActoAdministrativo != DBNull.Value) && !string.IsNullOrWhiteSpace(CodActoAdministrativo.ToString()))
            {
                if (CodActoAdministrativo.ToString().Equals("NULL"))
                    CodActoAdministrativo = DBNull.Value;
                Campos = Campos + "," + sSaltoLinea + " CODACTOADMINISTRATIVO = " + Motor.CrearParam(dcUpdate, "CODACTOADMINISTRATIVO", CodActoAdministrativo);
            }
            if ((ActoAdministrativoFecha != null && ActoAdministrativoFecha != DBNull.Value) && !string.IsNullOrWhiteSpace(ActoAdministrativoFecha.ToString()))
            {
                if (ActoAdministrativoFecha.ToString().Equals("NULL"))
                    ActoAdministrativoFecha = DBNull.Value;
                Campos = Campos + "," + sSaltoLinea + " ACTOADMINISTRATIVOFECHA = " + Motor.CrearParam(dcUpdate, "ACTOADMINISTRATIVOFECHA", ActoAdministrativoFecha);
            }
            if ((ActoAdministrativoNumero != null && ActoAdministrativoNumero != DBNull.Value) && !string.IsNullOrWhiteSpace(ActoAdministrativoNumero.ToString()))
            {
                if (ActoAdministrativoNumero.ToString().Equals("NULL"))
                    ActoAdministrativoNumero = DBNull.Value;
                Campos = Campos + "," + sSaltoLinea + " ACTOADMINISTRATIVONUMERO = " + Motor.CrearParam(dcUpdate, "ACTOADMINISTRATIVONUMERO", ActoAdministrativoNumero);
            }
            if ((CodAlterno != null && CodAlterno != DBNull.Value) && !string.IsNullOrWhiteSpace(CodAlterno.ToString()))
            {
                if (CodAlterno.ToString().Equals("NULL"))
                    CodAlterno = DBNull.Value;
                Campos = Campos + "," + sSaltoLinea + " CODALTERNO = " + Motor.CrearParam(dcUpdate, "CODALTERNO", CodAlterno);
            }
            // The parts join as UPDATE DEPENDENCIA_TEO, SET, the field list and a WHERE on the
            // key, with line breaks between them.
            dcUpdate.CommandText = Comando + " " + Campos + " " + Where; 
            // Here the permission call comes after the SQL is built, but still before it runs.
            Motor.Seguridad.Permiso("Dependencia", "U");
            Motor.EjecutarNoQuery(dcUpdate);

            //ACTUALIZA HIJOS
            if ((Activa != null && Activa != DBNull.Value) && !string.IsNullOrWhiteSpace(Activa.ToString()))
            {
            // Child rows are updated only when Activa was supplied. The match here is exact
            // equality on CODPADRE, so only rows whose parent is this code change, rather than the
            // prefix match Actualizar uses.
            IDbCommand dcUpdateHijos = Motor.CrearCommand(cnBD);
            // Comando is reused, so the statement reads UPDATE DEPENDENCIA_TEO SET ACTIVA = its
            // parameter WHERE CODPADRE = the code.
            Campos = sSaltoLinea + " ACTIVA = " + Motor.CrearParam(dcUpdateHijos, "ACTIVA", Activa.ToString());
            Where = sSaltoLinea + " WHERE CODPADRE = " + Motor.CrearParam(dcUpdateHijos, "CODPADRE", CodDependencia);
            dcUpdateHijos.CommandText = Comando + " " + Campos + " " + Where; 
            Motor.EjecutarNoQuery(dcUpdateHijos);
            }
            // The audit text lists every argument, including the ones that were skipped.
            Motor.Auditoria.Pista("EO", "Dependencia", "U", sPista);

            dcUpdate.Dispose();
        }

        public void Seleccionar(string CodDependencia) 
		{ 
			string sPista = " CodDependencia=" + CodDependencia.ToString(); 
			Motor.Seguridad.Permiso("Dependencia", "S");	
			// Only the key parameter changes. CargarDatos then fills the Dependencia_TEO table of
			// dsDependencia through daDatos, which wraps dcSel.
			Motor.ValorParam(dcSel, "CodDependencia", CodDependencia);
            Motor.CargarDatos(dsDependencia, daDatos, "Dependencia_TEO");
            Motor.Auditoria.Pista("EO", "Dependencia", "S", sPista);		}	

        public void Borrar(string CodDependencia) 
		{ 
			string sPista = " CodDependencia=" + CodDependencia.ToString(); 
			Motor.Seguridad.Permiso("Dependencia", "D");	
			// Deletes only the row with this exact key; unlike Actualizar, it touches no child
			// rows.
			Motor.ValorParam(dcDel, "CodDependencia", CodDependencia);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("EO", "Dependencia", "D", sPista); 
		}

        /// <summary>
        /// Returns true when the name read is empty, including when LeerEscalar falls back to its
        /// "" default, and false when a name is found.
        /// </summary>
        public bool ValidaDependencia(string CodDependencia)
        {
            string sSQL = "Select Dependencia From Dependencia_TEO where CodDependencia=" + Motor.Sql.Cadena(CodDependencia);
            string tipo = (string)Motor.LeerEscalar(sSQL, "");

            if (tipo == "")
                return true;

            return false;
        }

        /// <summary>
        /// Works the opposite way to ValidaDependencia: it returns true only when the type code has
        /// a non-empty name. The decimal is passed as text through Sql.Cadena.
        /// </summary>
        public bool ValidaDependenciaTipo(Decimal dCodDependenciaTipo)
        {
            string sSQL = "Select DEPENDENCIATIPO From DependenciaTipo_TEO where CODDEPENDENCIATIPO = " + Motor.Sql.Cadena(dCodDependenciaTipo.ToString());
            string tipo = (string)Motor.LeerEscalar(sSQL, "");

            if (tipo == "")
                return false;

            return true;
        }

        /// <summary>
        /// The query selects the constant 1 for a matching act, and the 0m fallback makes a missing
        /// act compare unequal to 1.
        /// </summary>
        public bool ExisteActoAdministrativo(Decimal codActoAdministrativo)
        {
            string sSQL = "SELECT 1 FROM ACTOADMINISTRATIVO_TH WHERE CODACTOADMINISTRATIVO = " + Motor.Sql.Numero(codActoAdministrativo.ToString());
            Decimal codigo = Convert.ToDecimal(Motor.LeerEscalar(sSQL, 0m));

            return codigo == 1;
        }

        /// <summary>
        /// Counts VINCULACIONDET_TPP rows with TIPOREG=2 whose CODDEPENDENCIA starts with the given
        /// code. For 0102 the pattern is 0102%, so longer codes with that prefix count too, and any
        /// count above zero gives true.
        /// </summary>
        public bool ValidaVinculacionDependenciasActivas(string CodDependencia)
        {
            string sSQL = "select count(*) from " +
                    "VINCULACIONDET_TPP where CODDEPENDENCIA like " + Motor.Sql.Cadena(CodDependencia + "%") + " and TIPOREG=2";

            decimal cuenta = decimal.Parse(Motor.LeerEscalar(sSQL, "0").ToString());

            if (cuenta == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Returns true only when the dependency has Activa 'S' and its structure in Estructura_TEO
        /// has Estado 'A'. A missing row, or either flag failing, yields the "" fallback and false.
        /// </summary>
        public bool ValidaDependenciaActiva(string CodDependencia)
        {
            IDbCommand dcLs;
            string tipo;

            using (dcLs = Motor.CrearCommand(cnBD))
            {
                dcLs.CommandText = "select DEP.dependencia from Dependencia_TEO DEP, Estructura_TEO EST where DEP.CodEstructura=est.CodEstructura  and DEP.Activa= 'S'  and  EST.Estado='A'  and dep.coddependencia =" + Motor.Sql.Cadena(CodDependencia);
                tipo = (string)Motor.LeerEscalar(dcLs, "");
            }

            if (tipo == "")
                return false;
            return true;
        }

        // Método para verificar si una dependencia se puede activar de acuerdo a su tipo {1: Establecimientos, 4: Sedes}
        public bool EsEstablecimientooSede(decimal CodDependenciaTipo)
        {
            // The query returns 'True' only for a matching type whose opciones is 1 or 4. Any
            // result other than the "False" fallback counts as true.
            using (IDbCommand dcLs = Motor.CrearCommand(cnBD))
            {
                dcLs.CommandText = "Select 'True' from dependenciatipo_teo " +
                                    "where coddependenciatipo = " + Motor.CrearParam(dcLs, "CodDependenciaTipo", CodDependenciaTipo) +" and opciones in(1,4)";

                string esListaValores = (string)Motor.LeerEscalar(dcLs, "False");

                if (esListaValores == "False")
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// An empty string comes back when no format matches and LeerEscalar uses its fallback.
        /// </summary>
        public string ConsultarArbolFormato(string codigo)
        {
            using (IDbCommand dcLs = Motor.CrearCommand(cnBD))
            {
                dcLs.CommandText = " SELECT ArbolFormato FROM ArbolFormato_TH where CodArbolFormato = " + Motor.CrearParam(dcLs, "CodArbolFormato", codigo);
                return Motor.LeerEscalar(dcLs, "").ToString();
            }
        }

        /// <summary>
        /// The argument is compared with CodDependencia, whatever its name says. The result is true
        /// only when the stored EsGrupo is exactly "S", so the " " fallback and every other value
        /// give false.
        /// </summary>
        public bool VerificaEsGrupo(String CodEstructura)
        {
            String SQLString = "Select EsGrupo From Dependencia_TEO Where CodDependencia = " + Motor.Sql.Cadena(CodEstructura);

            String EsGrupo = Motor.LeerEscalar(SQLString, " ").ToString();

            if (EsGrupo == " " || EsGrupo != "S")
                return false;
            return true;
        }


        /// <summary>
        /// Counts other dependencies, excluding sCodDependencia, that are active, share CodAlterno
        /// and belong to structure sCodEstructura with ESTADO A or P. A nonzero count gives true; 0
        /// or the blank fallback gives false.
        /// </summary>
        public bool VerificaExisteCodigoAlterno(string sCodEstructura, String sCodDependencia, String CodAlterno)
        {
            String SQLString = @"SELECT COUNT(DEPENDENCIA_TEO.CODALTERNO) 
                     FROM DEPENDENCIA_TEO 
                     INNER JOIN ESTRUCTURA_TEO ON DEPENDENCIA_TEO.CODESTRUCTURA = ESTRUCTURA_TEO.CODESTRUCTURA
                     WHERE DEPENDENCIA_TEO.ACTIVA='S' AND 
                           DEPENDENCIA_TEO.CODDEPENDENCIA!=" + Motor.Sql.Cadena(sCodDependencia) + @" AND 
                           DEPENDENCIA_TEO.CODALTERNO=" + Motor.Sql.Cadena(CodAlterno) + @" AND 
                           ESTRUCTURA_TEO.ESTADO IN ('A', 'P') AND
                           ESTRUCTURA_TEO.CODESTRUCTURA = " + Motor.Sql.Cadena(sCodEstructura);

            String CodDependencia1 = Motor.LeerEscalar(SQLString, " ").ToString();

            if (String.IsNullOrWhiteSpace(CodDependencia1) || String.Compare(CodDependencia1, "0", ignoreCase: true) == 0)
                return false;
            return true;
        }

        /// <summary>
        /// ValorBuscar becomes the select list exactly as given. Entrada and Salida each add a
        /// filter only when they are not the empty string. A single space comes back when the
        /// fallback applies.
        /// </summary>
        public String BuscarEnAlias( String CodAlias, String Entrada, String Salida, String ValorBuscar)
        {
            String SQLString = "select " + ValorBuscar + " from ALIASNUMERODET_TH where CODALIASNUMERO=" + Motor.Sql.Cadena(CodAlias);
            if (Entrada != "")
                SQLString = SQLString + " and CODENTRADA=" + Motor.Sql.Cadena(Entrada);

            if (Salida != "")
                SQLString = SQLString + " and CODSALIDA=" + Motor.Sql.Cadena(Salida);

            String ValorRetornado = Motor.LeerEscalar(SQLString, " ").ToString();
            return ValorRetornado;
        }

        /// <summary>
        /// Reads Nivel from the row whose CodDependencia equals the argument; when the 0 fallback
        /// is used it parses to 0.
        /// </summary>
        public decimal ObtenerNivel(string CodEstructura)
        {
            using (IDbCommand dcLs = Motor.CrearCommand(cnBD))
            {
                dcLs.CommandText = "Select Nivel From Dependencia_TEO Where CodDependencia = " + Motor.Sql.Cadena(CodEstructura);
                return decimal.Parse(Motor.LeerEscalar(dcLs, 0).ToString());
            }
        }

        /// <summary>
        /// Joins the format table with Estructura_viEO on CodArbolFormato to read one structure's
        /// format. A null argument is sent as an empty string.
        /// </summary>
        public string LeerArbolFormato(string sEstructura)
        {
            using (IDbCommand dcLs = Motor.CrearCommand(cnBD))
            {
                dcLs.CommandText = " SELECT ArbolFormato FROM ArbolFormato_TH A, Estructura_viEO B where A.CodArbolFormato=B.CodArbolFormato and CodEstructura = " + Motor.CrearParam(dcLs, "CodEstructura", sEstructura ?? "");
                return Motor.LeerEscalar(dcLs, "").ToString();
            }
        }

        /// <summary>
        /// A null code is sent as an empty string, and "" comes back when LeerEscalar uses its
        /// fallback.
        /// </summary>
        public string LeerCodigoAlterno(string CodDependencia)
        {
            using (IDbCommand dcLs = Motor.CrearCommand(cnBD))
            {
                dcLs.CommandText = " select CodAlterno from Dependencia_TEO where CodDependencia=" + Motor.CrearParam(dcLs, "CodDependencia", CodDependencia ?? "");
                return Motor.LeerEscalar(dcLs, "").ToString();
            }
        }
        #region propiedades

        /// <summary>
        /// Exposes the table filled by the last Seleccionar call; after Dispose, dsDependencia is
        /// null and reading this property throws.
        /// </summary>
        public System.Data.DataTable DataSource
		{
			get
			{
				return(dsDependencia.Tables["Dependencia_TEO"]);
			}
		}
        #endregion


    }
}
