/*
 * Handles storage of ManualCargo_TEO rows through the Motor engine that BaseBD provides. The
 * constructor builds parameterized insert, update, delete, select and Secuencia_TH update
 * commands, all on one shared connection. Each write method first calls Motor.Seguridad.Permiso,
 * then binds values, executes the command, and finally records a trail with Motor.Auditoria.
 * Seleccionar fills dsManualCargo, which DataSource exposes, so a grid shows only what the last
 * select loaded. The count and lookup helpers build literal SQL through Motor.Sql quoting and read
 * a single scalar value.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

using System.Data.SqlClient ;
using System.Data.OleDb;

namespace EvbeLio.EO.BD
{
	/// <summary>
	/// Descripción breve de ManualCargoBD.
	/// </summary>
	public class ManualCargoBD: BaseBD
	{
		//Para el objeto DataSource
		private ManualCargoDs dsManualCargo;
		//Para Leer un objeto ManualCargo_TEO
		private IDbCommand dcIns, dcInsDet, dcDelDet;
		private IDbCommand dcUpd, dcUpdSec, dcDel, dcSel;
		//Para llenar el objeto DataSource
		private IDbConnection cnBD;
		/// <summary>
		/// Adapter over dcSel; filling through it uses whatever CodManualCargo value Seleccionar
		/// last bound.
		/// </summary>
		private IDbDataAdapter daDatos;
		//Para Filtro Pantalla
		private IDbCommand dcSelFiltro;
		private IDbDataAdapter daFiltro;
		private ManualCargoDs dsFiltro;

		//Inicializar objetos del catalogo
		public ManualCargoBD(Motor MotorBD): base(MotorBD)
		{
			dsManualCargo= new ManualCargoDs();
			//Crear los comandos
			cnBD = Motor.CrearConnection();
			dcIns= Motor.CrearCommand(cnBD);
			dcInsDet= Motor.CrearCommand(cnBD);
			dcDelDet= Motor.CrearCommand(cnBD);
			dcUpd= Motor.CrearCommand(cnBD);
			dcUpdSec=  Motor.CrearCommand(cnBD);
			dcDel= Motor.CrearCommand(cnBD);
			dcSel= Motor.CrearCommand(cnBD);
			//Crear adaptador
			daDatos= Motor.CrearDataAdapter(dcSel);
			//Instrucciones SQL insert,update,delete,select
            dcIns.CommandText = "Insert into ManualCargo_TEO(CodManualCargo,ManualCargo,FechaIni,FechaFin,Estado,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,ObjActoAdmvo) values(" + Motor.CrearParam(dcIns, "CodManualCargo") + "," + Motor.CrearParam(dcIns, "ManualCargo") + "," + Motor.CrearParam(dcIns, "FechaIni") + "," + Motor.CrearParam(dcIns, "FechaFin") + "," + Motor.CrearParam(dcIns, "Estado")  + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") +
                "," + Motor.CrearParam(dcIns, "FechaActoAdministrativo") + "," + Motor.CrearParam(dcIns, "NumActoAdministrativo") + "," + Motor.CrearParam(dcIns, "ObjActoAdmvo")+ ")";

            // Parameter names must match those bound in Actualizar; the column
            // NumeroActoAdministrativo is fed by a parameter named NumActoAdministrativo, as in
            // the insert.
            dcUpd.CommandText = "Update ManualCargo_TEO set ManualCargo=" + Motor.CrearParam(dcUpd, "ManualCargo") + ",FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni") + ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin") + ",Estado=" + Motor.CrearParam(dcUpd, "Estado")
                + ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + ",FechaActoAdministrativo=" + Motor.CrearParam(dcUpd, "FechaActoAdministrativo")
                + ",NumeroActoAdministrativo=" + Motor.CrearParam(dcUpd, "NumActoAdministrativo") + ",ObjActoAdmvo=" + Motor.CrearParam(dcUpd, "ObjActoAdmvo")
                + " where CodManualCargo=" + Motor.CrearParam(dcUpd, "CodManualCargo");

            dcDel.CommandText = "Delete from ManualCargo_TEO  where CodManualCargo=" + Motor.CrearParam(dcDel, "CodManualCargo");

            // Rows land in the dataset table ManualCargo_TEO, the same name DataSource reads back.
            dcSel.CommandText = "Select CodManualCargo,ManualCargo,FechaIni,FechaFin,Estado,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo, objActoAdmvo from ManualCargo_TEO  where CodManualCargo=" + Motor.CrearParam(dcSel, "CodManualCargo");
			// Writes an explicit sequence value for Secuencia; reading the current value is done
			// separately by ConsecutivoManualCargo.
			dcUpdSec.CommandText= "Update Secuencia_TH set Secuencia="+Motor.CrearParam(dcUpdSec,"Secuencia")+" where CodSecuencia="+Motor.CrearParam(dcUpdSec,"CodSecuencia");
		}
		//Liberar Objetos
		protected override void Dispose( bool disposing )
		{
			// Managed objects are disposed only on the disposing path, yet the references are
			// cleared on both paths before base cleanup.
			if( disposing )
			{
				cnBD.Dispose();
				dsManualCargo.Dispose();

				dcIns.Dispose();
				dcUpd.Dispose();
				dcUpdSec.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsManualCargo= null;

			dcIns= null;
			dcUpd= null;
			dcUpdSec=null;
			dcDel= null;
			dcSel= null;
			base.Dispose (disposing);
		}
		// Insertar
		public void Insertar(string CodManualCargo,string ManualCargo,DateTime FechaIni,DateTime FechaFin,string Estado,object CodActoAdministrativo,object FechaActoAdministrativo,object NumActoAdministrativo ,object ObjActoAdmvo)
		{
			// The audit text keeps only the code, dates and state, not the description or act
			// fields; ToString on a null CodManualCargo or Estado throws before the permission
			// check runs.
			string sDatosOriginales = " CodManualCargo=" + CodManualCargo.ToString () + " FechaIni=" + FechaIni.ToString () + " FechaFin=" + FechaFin.ToString () + " Estado=" + Estado.ToString ();
            // The permission check runs before any value is bound or executed, and the audit call
            // is reached only once EjecutarNoQuery returns.
            Motor.Seguridad.Permiso("ManualCargo", "I");
            Motor.ValorParam(dcIns, "CodManualCargo", CodManualCargo);
	        Motor.ValorParam(dcIns, "ManualCargo", ManualCargo);
	        Motor.ValorParam(dcIns, "FechaIni", FechaIni);
	        Motor.ValorParam(dcIns, "FechaFin", FechaFin);
	        Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcIns, "NumActoAdministrativo", NumActoAdministrativo);
            Motor.ValorParam(dcIns, "ObjActoAdmvo", ObjActoAdmvo);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("PP", "ManualCargo", "I", sDatosOriginales);
		}
		/// <summary>
		/// Same shape as Insertar, but CodManualCargo is bound to the where key, so it picks which
		/// row changes rather than changing the code itself.
		/// </summary>
		public void Actualizar(string CodManualCargo,string ManualCargo,DateTime FechaIni,DateTime FechaFin,string Estado,object CodActoAdministrativo,object FechaActoAdministrativo,object NumActoAdministrativo ,object ObjActoAdmvo)
		{
			string sDatosOriginales = " CodManualCargo=" + CodManualCargo.ToString () + " FechaIni=" + FechaIni.ToString () + " FechaFin=" + FechaFin.ToString () + " Estado=" + Estado.ToString ();

            Motor.Seguridad.Permiso("ManualCargo", "U");
	        Motor.ValorParam(dcUpd, "ManualCargo", ManualCargo);
	        Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
	        Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
	        Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcUpd, "NumActoAdministrativo", NumActoAdministrativo);
            Motor.ValorParam(dcUpd, "CodManualCargo", CodManualCargo);
            Motor.ValorParam(dcUpd, "ObjActoAdmvo", ObjActoAdmvo);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("PP", "ManualCargo", "U", sDatosOriginales);
		}
		/// <summary>
		/// Loads the row for the code into dsManualCargo through daDatos; reads are audited too,
		/// under action S.
		/// </summary>
		public void Seleccionar(string CodManualCargo)
		{
			string sDatosOriginales = " CodManualCargo=" + CodManualCargo.ToString () ;

            Motor.Seguridad.Permiso("ManualCargo", "S");

	        Motor.ValorParam(dcSel, "CodManualCargo", CodManualCargo);

            Motor.CargarDatos(dsManualCargo, daDatos, "ManualCargo_TEO");
            
            Motor.Auditoria.Pista("PP", "ManualCargo", "S", sDatosOriginales);
		}
		/// <summary>
		/// Deletes by code; LeerExistenciaAtributoCargoEmpresa reports how many
		/// AtributoCargoEmpresa_TEO rows reference the same code.
		/// </summary>
		public void Borrar(string CodManualCargo)
		{
			string sDatosOriginales = " CodManualCargo=" + CodManualCargo.ToString ();
            Motor.Seguridad.Permiso("ManualCargo", "D");
	        Motor.ValorParam(dcDel, "CodManualCargo", CodManualCargo);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("PP", "ManualCargo", "D", sDatosOriginales);
		}
		/// <summary>
		/// Overwrites the stored value for CodSecuencia with the given number; it is guarded by the
		/// ManualCargo update permission and audited as a ManualCargo update.
		/// </summary>
		public void Secuencia(string CodSecuencia,decimal Secuencia)
		{
			string sDatosOriginales = " CodSecuencia=" + CodSecuencia.ToString ();
            Motor.Seguridad.Permiso("ManualCargo", "U");
			Motor.ValorParam(dcUpdSec,"CodSecuencia",CodSecuencia);
	        Motor.ValorParam(dcUpdSec,"Secuencia",Secuencia);
            Motor.EjecutarNoQuery(dcUpdSec);
            Motor.Auditoria.Pista("PP", "ManualCargo", "U", sDatosOriginales);
		}
		/// <summary>
		/// The code is embedded as a quoted literal by Motor.Sql.Cadena rather than as a parameter;
		/// the scalar is turned into a string and parsed back, so a count of 3 returns 3m.
		/// </summary>
		public decimal LeerExistenciaAtributoCargoEmpresa(string sCodManualCargo)
		{
			string s= "Select count(*) from AtributoCargoEmpresa_TEO where CodManualCargo="+Motor.Sql.Cadena(sCodManualCargo);
			decimal d= decimal.Parse(Motor.LeerEscalar(s).ToString());
			return d;
		}
		/// <summary>
		/// LeerEscalar receives 0 as its second argument, the same default pattern the count
		/// helpers use; the value is parsed through its string form into a decimal.
		/// </summary>
		public decimal ConsecutivoManualCargo(string CodSecuencia)
		{
            string s = " Select Secuencia from Secuencia_TH Where CodSecuencia=" + Motor.Sql.Cadena(CodSecuencia.ToString());
            decimal d = decimal.Parse(Motor.LeerEscalar(s, 0).ToString());
            return d;
		}
		public void InsertarAtributoCargoEmpresa(string CodManualCargo)
		{
			string sDatosOriginales = " CodManualCargo=" + CodManualCargo.ToString ();
            Motor.Seguridad.Permiso("AtributoCargoEmpresa", "I");
	        Motor.ValorParam(dcInsDet, "CodManualCargo", CodManualCargo);

            Motor.EjecutarNoQuery(dcInsDet);
            Motor.Auditoria.Pista("PP", "AtributoCargoEmpresa", "I", sDatosOriginales);
		}
		public void EliminarAtributoCargoEmpresa(string CodManualCargo)
		{
			string sDatosOriginales = " CodManualCargo=" + CodManualCargo.ToString ();
            Motor.Seguridad.Permiso("AtributoCargoEmpresa", "D");
	        Motor.ValorParam(dcDelDet, "CodManualCargo", CodManualCargo);
            Motor.EjecutarNoQuery(dcDelDet);
            Motor.Auditoria.Pista("PP", "AtributoCargoEmpresa", "D", sDatosOriginales);
		}

        /// <summary>
        /// Counts other manuals whose FechaIni to FechaFin range contains the given date; leaving
        /// out CodManualCargo keeps a row from matching itself when it is edited. Because between
        /// is inclusive, a date equal to another row's FechaFin counts, and any result above 0
        /// means overlap.
        /// </summary>
        public decimal EstaEnIntervalo(string FechaIni, string CodManualCargo)
        {
            string s = " Select COUNT(*)from ManualCargo_TEO Where CodManualCargo<>" + Motor.Sql.Cadena(CodManualCargo) + " and " + Motor.Sql.Fecha(FechaIni) + " between FechaIni and FechaFin";
            decimal d = decimal.Parse(Motor.LeerEscalar(s, 0).ToString());
            return d;
        }

        // Verifica si hay otro manual de cargo en estado indicado
        public decimal ContarManualCargoEstado(string Estado)
        {
            // No code is excluded, so the row being edited is counted too if it already has this
            // state.
            string s = " Select COUNT(*)from ManualCargo_TEO Where Estado=" + Motor.Sql.Cadena(Estado);
            decimal d = decimal.Parse(Motor.LeerEscalar(s, 0).ToString());
            return d;
        }

        /// <summary>
        /// Returns the description, or the empty-string default passed to LeerEscalar; the decimal
        /// code is concatenated without quotes, unlike the string-keyed helpers.
        /// </summary>
        public string ValidaManualCargo(decimal  CodManualCargo)
        {
            string s;
            string dValida = "";

            s = "Select ManualCargo From ManualCargo_TEO Where CodManualCargo=" + CodManualCargo.ToString();
            dValida = (string)Motor.LeerEscalar(s, "");

            return dValida;
        }

        public decimal ValidaManualCargoActivo()
        {
            // The state A is written directly into the SQL; ContarManualCargoEstado called with
            // "A" counts the same rows.
            string s = "Select COUNT(*) From ManualCargo_TEO Where Estado='A'";
            decimal d = decimal.Parse(Motor.LeerEscalar(s, 0).ToString());
            return d;
        }

		//Infraestructura

		//Cargar Grilla
		public DataTable DataSource
		{
			// Shows whatever Seleccionar last loaded into dsManualCargo.
			get 
			{
				//Se puede enviar el objeto directo sin DataMember
				return (dsManualCargo.Tables["ManualCargo_TEO"]);
			}
		}

		/// <summary>
		/// Builds a new command on the shared connection that holds only filter conditions, each
		/// prefixed with AND, for appending after a base where clause. DividirParaLike receives dc,
		/// so it can attach its parameters there. An empty or whitespace value adds no condition,
		/// while a null CodManualCargo throws on ToString.
		/// </summary>
		public IDbCommand CargarFiltro(object CodManualCargo,string Estado)
		{
			IDbCommand dc;
			dc = Motor.CrearCommand(cnBD);
			{
				if(!string.IsNullOrWhiteSpace(CodManualCargo.ToString())) dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(CodManualCargo.ToString(), "CODMANUALCARGO", dc);
				if(!string.IsNullOrWhiteSpace(Estado)) dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(Estado, "ESTADO", dc);

			}
			return dc;
		}

        public DataTable DataSourceFiltro { get { return dsFiltro.Tables["Filtro"]; } }
    }
}
