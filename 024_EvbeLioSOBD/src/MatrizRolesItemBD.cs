/*
 * Wraps the MATRIZROLESITEM_TSS table in a data-access class. The constructor prepares
 * parameterized insert, update, delete and single-key select commands on one shared connection,
 * and Insertar, Actualizar, Borrar and Seleccionar bind values to them. Each of those four calls
 * first checks a permission through Motor.Seguridad with a one-letter action code. Once the
 * statement has run, it writes an audit entry through Motor.Auditoria. Seleccionar fills the typed
 * dataset that DataSource exposes, while the remaining helpers build filter commands or run
 * literal SQL through Motor.LeerEscalar.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class MatrizRolesItemBD: BaseBD
	{
		/// <summary>
		/// Receives the rows loaded by Seleccionar under the table name MATRIZROLESITEM_TSS, which
		/// DataSource reads back.
		/// </summary>
		private MatrizRolesItemDs dsMatrizRolesItem;
		private System.Data.IDbCommand dcIns;
		private System.Data.IDbCommand dcUpd;
		private System.Data.IDbCommand dcDel;
		private System.Data.IDbCommand dcSel;
		private System.Data.IDbCommand dcSelFiltro;
		private System.Data.IDbConnection cnBD;
		/// <summary>
		/// Wraps dcSel, so each load runs the single-key select with whatever CODMATRIZITEM value
		/// was last bound.
		/// </summary>
		private System.Data.IDbDataAdapter daDatos;
		private System.Data.IDbDataAdapter daFiltro;
		public System.Data.DataSet dsFiltro;

        #region  ID Generado
		public  MatrizRolesItemBD(EVROLIN.HG.BD.Motor  MotorBD): base(MotorBD)
		{
			
			dsMatrizRolesItem = new MatrizRolesItemDs();
			// All four commands below are created on this one connection, so they share its
			// lifetime and are disposed with it.
			cnBD = Motor.CrearConnection(); 
			dcIns = Motor.CrearCommand(cnBD); 
			dcUpd = Motor.CrearCommand(cnBD); 
			dcDel = Motor.CrearCommand(cnBD); 
			dcSel = Motor.CrearCommand(cnBD); 
			daDatos = Motor.CrearDataAdapter(dcSel); 
			
			
			dcIns.CommandText = "Insert into MATRIZROLESITEM_TSS(CODMATRIZITEM, TIPO, ITEM, BASEROL) values(" + Motor.CrearParam(dcIns,"CODMATRIZITEM") + "," + Motor.CrearParam(dcIns,"TIPO") + "," + Motor.CrearParam(dcIns,"ITEM") + "," + Motor.CrearParam(dcIns,"BASEROL") + ")";
			
			dcUpd.CommandText = "Update MATRIZROLESITEM_TSS set TIPO=" + Motor.CrearParam(dcUpd,"TIPO") + ", ITEM=" + Motor.CrearParam(dcUpd,"ITEM") + ", BASEROL=" + Motor.CrearParam(dcUpd,"BASEROL") + " where CODMATRIZITEM=" + Motor.CrearParam(dcUpd,"CODMATRIZITEM");
			
			dcDel.CommandText = "Delete from MATRIZROLESITEM_TSS " +
				 " where CODMATRIZITEM=" + Motor.CrearParam(dcDel,"CODMATRIZITEM");
			
			dcSel.CommandText = "Select CODMATRIZITEM,TIPO, ITEM, BASEROL from MATRIZROLESITEM_TSS " +
				 " where CODMATRIZITEM=" + Motor.CrearParam(dcSel,"CODMATRIZITEM");
		}

		/// <summary>
		/// Disposes the owned objects only when called with disposing true, but nulls the fields in
		/// both cases. Any data method called afterwards fails on a null field.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsMatrizRolesItem.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();				
			}
			
			cnBD = null;
			dsMatrizRolesItem = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;			
			
			base.Dispose(disposing);
		}

        #endregion

		/// <summary>
		/// The comment string is built before the permission check, so a null Tipo, Item or BaseRol
		/// throws NullReferenceException before any permission or database call.
		/// </summary>
		public void Insertar(decimal CodMatrizItem, string Tipo, string Item, string BaseRol)
		{
			string comentario = "";
			comentario += " CodMatrizItem=" + CodMatrizItem.ToString();
			comentario += " Tipo=" + Tipo.ToString();
			comentario += " Item=" + Item.ToString();
			comentario += " BaseRol=" + BaseRol.ToString();
			Motor.Seguridad.Permiso("MATRIZROLESITEM_TSS", "I");
			Motor.ValorParam(dcIns,"CodMatrizItem", CodMatrizItem);
			Motor.ValorParam(dcIns,"Tipo", Tipo);
			Motor.ValorParam(dcIns,"Item", Item);
			Motor.ValorParam(dcIns,"BaseRol", BaseRol);
			
			Motor.EjecutarNoQuery(dcIns);
			
			// The audit entry comes after EjecutarNoQuery, so a statement that throws leaves no
			// trail for that insert.
			Motor.Auditoria.Pista("SO", "MATRIZROLESITEM_TSS", "I", comentario);
		}

		/// <summary>
		/// Follows the same check, bind, execute and audit order as Insertar, with action code U.
		/// Rows are matched on CODMATRIZITEM, and the other three columns are overwritten.
		/// </summary>
		public void Actualizar(decimal CodMatrizItem, string Tipo, string Item, string BaseRol)
		{
			string comentario = "";
			comentario += " CodMatrizItem=" + CodMatrizItem.ToString();
			comentario += " Tipo=" + Tipo.ToString();
			comentario += " Item=" + Item.ToString();
			comentario += " BaseRol=" + BaseRol.ToString();
			Motor.Seguridad.Permiso("MATRIZROLESITEM_TSS", "U");
			Motor.ValorParam(dcUpd,"CodMatrizItem", CodMatrizItem);
			Motor.ValorParam(dcUpd,"Tipo", Tipo);
			Motor.ValorParam(dcUpd,"Item", Item);
			Motor.ValorParam(dcUpd,"BaseRol", BaseRol);
			
			Motor.EjecutarNoQuery(dcUpd);
			
			Motor.Auditoria.Pista("SO", "MATRIZROLESITEM_TSS", "U", comentario);
		}

		public void Seleccionar(decimal CodMatrizItem)
		{
			string comentario = "";
			comentario += " CodMatrizItem=" + CodMatrizItem.ToString();
			Motor.Seguridad.Permiso("MATRIZROLESITEM_TSS", "S");
			Motor.ValorParam(dcSel,"CodMatrizItem", CodMatrizItem);
			
			// Loads into the shared dataset, which DataSource then exposes.
			Motor.CargarDatos(dsMatrizRolesItem, daDatos, "MATRIZROLESITEM_TSS");
			
			Motor.Auditoria.Pista("SO", "MATRIZROLESITEM_TSS", "S", comentario);
		}

		/// <summary>
		/// Deletes the single row keyed by CodMatrizItem, with action code D checked first and the
		/// audit written after.
		/// </summary>
		public void Borrar(decimal CodMatrizItem)
		{
			string comentario = "";
			comentario += " CodMatrizItem=" + CodMatrizItem.ToString();
			Motor.Seguridad.Permiso("MATRIZROLESITEM_TSS", "D");			
			Motor.ValorParam(dcDel,"CodMatrizItem", CodMatrizItem);
			
			Motor.EjecutarNoQuery(dcDel);
			
			Motor.Auditoria.Pista("SO", "MATRIZROLESITEM_TSS", "D", comentario);
		}

        /// <summary>
        /// Returns a new command rather than reusing a field. The ROL condition is appended only
        /// when Rol's text is non-empty, and a null Rol throws on ToString.
        /// </summary>
        public System.Data.IDbCommand CargarFiltroRol(
             Object Rol)
        {
            
            System.Data.IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                if (Rol.ToString() != "") dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND ROL = " + Motor.CrearParam(dcSelFiltro, "ROL", Rol.ToString());
                return dcSelFiltro;
            }
            
        }
        public System.Data.IDbCommand CargarFiltroConformacion(
             Object Conformacion)
        {
            
            System.Data.IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                if (Conformacion.ToString() != "") dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CONFORMACION = " + Motor.CrearParam(dcSelFiltro, "CONFORMACION", Conformacion.ToString());
                return dcSelFiltro;
            }
            
        }
        /// <summary>
        /// Appends the Responsabilidad condition built by DividirParaLike before the CODROL
        /// equality. Each is skipped when its argument's text is empty.
        /// </summary>
        public System.Data.IDbCommand CargarFiltroResponsabilidad(
             Object CodRol
, Object Responsabilidad)
        {
            
            System.Data.IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                if (Responsabilidad.ToString() != "") dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Responsabilidad.ToString(), "Responsabilidad", dcSelFiltro);
			    if (CodRol.ToString() != "") dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODROL = " + Motor.CrearParam(dcSelFiltro,"CODROL", CodRol.ToString());
                return dcSelFiltro;
            }
            
        }
        public bool ValidaCodMatrizItem(
			decimal CodMatrizItem)
        {
            // 'Valida que la llave primaria no este repetida
            string sqlProc = "Select Item From MATRIZROLESITEM_TSS where CODMATRIZITEM=" + CodMatrizItem;
            // A null result casts to a null string, which is not equal to "", so the method then
            // returns false.
            string valorRetorno = (string)Motor.LeerEscalar(sqlProc, "");
            if (valorRetorno == "") return true;
            else return false;
        }
        public string ItemBuscar(
			decimal CodMatrizItem, string BaseRol = "")
        { 
            string sqlProc = "Select Item From MATRIZROLESITEM_TSS where CODMATRIZITEM=" + CodMatrizItem;
            // Example: BaseRol "A" appends AND BASEROL = 'A'. A null BaseRol throws on Length
            // instead of being skipped.
            if (BaseRol.Length > 0) sqlProc = sqlProc + " AND BASEROL = " + TextoSql(BaseRol);
			string valorRetorno = (string)Motor.LeerEscalar(sqlProc, "");
            return valorRetorno;
        }
        /// <summary>
        /// Returns true only when no item matches the given ITEM and TIPO text, and BASEROL too
        /// when one is given. A null BaseRol passes the != "" test and becomes '' through TextoSql.
        /// </summary>
        public bool ValidaCodMatrizItemDescripcion(
			string Descripcion, string Tipo, string BaseRol = "")
        {
            string sqlProc = "Select Item From MATRIZROLESITEM_TSS where ITEM=" + TextoSql(Descripcion) + " AND TIPO = " + TextoSql(Tipo);
            if (BaseRol != "") sqlProc = sqlProc + " AND BASEROL = " + TextoSql(BaseRol);
            string valorRetorno = (string)Motor.LeerEscalar(sqlProc, "");
            if (valorRetorno == "") return true;
            else return false;
        }

        /// <summary>
        /// Doubles embedded quotes and wraps the value in quotes. For example, it's becomes
        /// 'it''s', and null becomes ''.
        /// </summary>
        private static string TextoSql(string valor)
        {
            return "'" + (valor ?? "").Replace("'", "''") + "'";
        }

		public System.Data.DataTable DataSourceFiltro
		{
			// DataTableCollection's name indexer yields null when no Filtro table exists.
			get { return dsFiltro.Tables["Filtro"]; }
		}

		public System.Data.DataTable DataSource
		{
			get { return dsMatrizRolesItem.Tables["MATRIZROLESITEM_TSS"]; }
		}

	}
}
