namespace EvbeLio.EO.BD {
	/// <summary>
	/// Clase EnfasisBD.
	/// </summary>
	public class EnfasisBD: EVROLIN.HG.BD.BaseBD {
		#region Variables
		EnfasisDs dsEnfasis;
		System.Data.IDbConnection cnBD;
		System.Data.IDbCommand dcIns;
		System.Data.IDbCommand dcUpd;
		System.Data.IDbCommand dcSel;
		System.Data.IDbCommand dcDel;
		System.Data.IDbDataAdapter daDatos;
		#endregion Variables

		#region Constructoress
		/// <summary>
		/// Inicializa una instancia de la clase EvbeLio.EO.BD.EnfasisBD.
		/// </summary>
		/// <param name="motor">Referencia del motor de la base de datos.</param>
		public EnfasisBD(EVROLIN.HG.BD.Motor motor): base(motor) {
			this.dsEnfasis = new EnfasisDs();
			this.cnBD = this.Motor.CrearConnection();
			this.dcIns = this.Motor.CrearCommand( this.cnBD );
			this.dcUpd = this.Motor.CrearCommand( this.cnBD );
			this.dcSel = this.Motor.CrearCommand( this.cnBD );
			this.dcDel = this.Motor.CrearCommand( this.cnBD );
			// The adapter is bound to dcSel, so CargarDatos runs whatever text was last set on
			// dcSel. All four commands share the one connection cnBD.
			this.daDatos = this.Motor.CrearDataAdapter( this.dcSel );
		}
		#endregion Constructores

		#region Métodos
		/// <summary>
		/// Recupera un EvbeLio.EO.Modelo.Enfasis.
		/// </summary>
		/// <param name = "codEnfasis">Código.</param>
		public void Seleccionar(decimal codEnfasis) {
			// Every read through here writes its own "S" audit entry. Insertar, Actualizar and
			// Eliminar call this method, so each of them also leaves an "S" entry.
			this.Motor.Seguridad.Permiso("Enfasis", "S");
			this.dcSel.Parameters.Clear();
			this.dcSel.CommandText = "SELECT codenfasis, enfasis FROM Enfasis_TEO WHERE codenfasis = " + 
				this.Motor.CrearParam(this.dcSel, "CodEnfasis", codEnfasis);
			this.Motor.CargarDatos(this.dsEnfasis, this.daDatos, "Enfasis_TEO");
			string pistaID = this.Motor.Auditoria.SerializarJson(this.DataSource);
			this.Motor.Auditoria.Pista("EO", "Enfasis", "S", pistaID);
		}

		/// <summary>
		/// Crea un comando con los parámetros indicados.
		/// </summary>
		/// <param name = "codEnfasis">Código.</param>
		/// <param name = "enfasis">Énfasis.</param>
		/// <returns>Retorna un comando con los parámetros indicados.</returns>
		public System.Data.IDbCommand CargarFiltro(object codEnfasis, object enfasis) {
			System.Data.IDbCommand dcFiltro;
			// Each filter that is not System.DBNull.Value adds an " AND ..." clause. The text
			// therefore begins with " AND" and has to follow an existing WHERE condition.
			dcFiltro = this.Motor.CrearCommand(this.cnBD);
			{
				if (codEnfasis != System.DBNull.Value) dcFiltro.CommandText = dcFiltro.CommandText + " AND codenfasis = " + this.Motor.CrearParam(dcFiltro, "CodEnfasis", codEnfasis);
				// The name filter is a case-insensitive contains match. For example, "lid" becomes
				// '%' || 'LID' || '%' and matches "Liderazgo".
				if (enfasis != System.DBNull.Value) dcFiltro.CommandText = dcFiltro.CommandText + " AND " + this.Motor.Sql.Upper("enfasis")+" LIKE '%' "+ this.Motor.Sql.Concat() + " " + this.Motor.CrearParam(dcFiltro, "Enfasis", enfasis.ToString().ToUpper())+ " " + this.Motor.Sql.Concat() + " '%'";
			}
			return dcFiltro;
		}
		
		/// <summary>
		/// Carga el comando CargoEmpresaEnfasis.
		/// </summary>
		public void CargarCargoEmpresaEnfasis(decimal codEnfasis) {
			this.Motor.Seguridad.Permiso("Enfasis", "S");
			// dcSel is shared with Seleccionar, so parameters left from an earlier query are
			// removed before this one adds CodEnfasis.
			this.dcSel.Parameters.Clear();
			this.dcSel.CommandText = "SELECT ce.codcargoempresa, ce.cargoempresa FROM CargoEmpresaEnfasis_TEO cee INNER JOIN CargoEmpresa_TPP ce"+
				" ON ce.codcargoempresa = cee.codcargoempresa WHERE cee.codenfasis = " + this.Motor.CrearParam(this.dcSel, "CodEnfasis", codEnfasis);
			this.Motor.CargarDatos(this.dsEnfasis, this.daDatos, "CargoEmpresaEnfasis", true);
		}

		/// <summary>
		/// Inserta un nuevo <b>EvbeLio.EO.Modelo.Enfasis</b>.
		/// </summary>
		/// <param name = "codEnfasis">Código.</param>
		/// <param name = "enfasis">Énfasis.</param>
		public void Insertar(decimal codEnfasis, string enfasis) {
			this.Motor.Seguridad.Permiso("Enfasis", "I");
			this.dcIns.Parameters.Clear();
			this.dcIns.CommandText = "INSERT INTO Enfasis_TEO (codenfasis, enfasis) VALUES (" + this.Motor.CrearParam(this.dcIns, "CodEnfasis", codEnfasis) 
				+ ", " + this.Motor.CrearParam(this.dcIns, "Enfasis", enfasis) + ")";
			this.Motor.EjecutarNoQuery(this.dcIns);
			// The row is re-read after the insert so that the audit entry records it as stored.
			this.Seleccionar(codEnfasis);
			string pistaID = this.Motor.Auditoria.SerializarJson(this.DataSource);
			this.Motor.Auditoria.Pista("EO", "Enfasis", "I", pistaID);
		}
		
		/// <summary>
		/// Actualiza un <b>EvbeLio.EO.Modelo.Enfasis</b>.
		/// </summary>
		/// <param name = "codEnfasis">Código.</param>
		/// <param name = "enfasis">Énfasis.</param>
		public void Actualizar(decimal codEnfasis, string enfasis) {
			this.Motor.Seguridad.Permiso("Enfasis", "U");
			this.dcUpd.Parameters.Clear();
			this.dcUpd.CommandText = "UPDATE Enfasis_TEO SET enfasis = " + this.Motor.CrearParam(this.dcUpd, "Enfasis", enfasis) + 
				" WHERE codenfasis = " + this.Motor.CrearParam(this.dcUpd, "CodEnfasis", codEnfasis);
			// The row is read before the update so that pistaAnt holds the old values. It is then
			// read again afterwards, so the audit gets both the new and the old image.
			this.Seleccionar(codEnfasis);
			string pistaAnt = this.Motor.Auditoria.SerializarJson(this.DataSource);
			this.Motor.EjecutarNoQuery(this.dcUpd);
			this.Seleccionar(codEnfasis);
			string pistaID = this.Motor.Auditoria.SerializarJson(this.DataSource);
			this.Motor.Auditoria.Pista("EO", "Enfasis", "U", pistaID, pistaAnt);
		}

		/// <summary>
		/// Elimina un <b>EvbeLio.EO.Modelo.Enfasis</b>.
		/// </summary>
		/// <param name = "codEnfasis">Código.</param>
		public void Eliminar(decimal codEnfasis) {
			this.Motor.Seguridad.Permiso("Enfasis", "D");
			this.dcDel.Parameters.Clear();
			this.dcDel.CommandText = "DELETE FROM Enfasis_TEO WHERE codenfasis = " + 
				this.Motor.CrearParam(this.dcDel, "CodEnfasis", codEnfasis);
			// The row has to be read before the DELETE runs, because afterwards it is gone. The
			// audit then keeps the content that was deleted.
			this.Seleccionar(codEnfasis);
			string pistaID = this.Motor.Auditoria.SerializarJson(this.DataSource);
			this.Motor.EjecutarNoQuery(this.dcDel);
			this.Motor.Auditoria.Pista("EO", "Enfasis", "D", pistaID);
		}

		/// <summary>
		/// Comprueba si ya existe un registro con el énfasis indicado.
		/// </summary>
		/// <param name="enfasis">Ènfasis.</param>
		/// <param name="codEnfasis">Código del Énfasis que se está modificando.</param>
		/// <returns>Retorna verdadero o falso.</returns>
		public bool Existe(string enfasis, decimal codEnfasis = 0) {
			// With the default of 0 every row is compared, which suits a new record. When editing,
			// pass the record's own code so that it does not match itself.
			string sql = "SELECT 1 FROM Enfasis_TEO WHERE codenfasis <> " + codEnfasis.ToString() + " AND "+
				this.Motor.Sql.Upper("enfasis") + " = " + this.Motor.Sql.Cadena(enfasis.ToUpperInvariant());
			// Both sides are upper-cased, so names differing only in case count as duplicates. Any
			// result other than 1 gives false.
			return System.Convert.ToInt32(this.Motor.LeerEscalar(sql, 0)).Equals(1);
		}
		#endregion Métodos

		#region Propiedades
		/// <summary>
		/// Recupera el origen de datos <b>EvbeLio.EO.Modelo.Enfasis</b>.
		/// </summary>
		public System.Data.DataTable DataSource {
			get { return this.dsEnfasis.Tables["Enfasis_TEO"]; }
		}
		
		/// <summary>
		/// Recupera el origen de datos <b>EvbeLio.EO.Modelo.Filtro</b>.
		/// </summary>
		public System.Data.DataTable DataSourceFiltro {
			get { return this.dsEnfasis.Tables["Filtro"]; }
		}

		/// <summary>
		/// Recupera un listado de los cargo en la empresa asociados a un énfasis.
		/// </summary>
		public System.Data.DataTable DataSourceCargoEmpresaEnfasis {
			get { return this.dsEnfasis.Tables["CargoEmpresaEnfasis"]; }
		}
		#endregion Propiedades

		#region Destructor
		/// <summary>
		/// Limpiar el origen de datos, cierra las conexiones e invoca el 
		/// recolector de basura.
		/// </summary>
		/// <param name="disposing">true o false</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				this.dsEnfasis.Dispose();
				this.cnBD.Dispose();
				this.dcIns.Dispose();
				this.dcUpd.Dispose();
				this.dcSel.Dispose();
				this.dcDel.Dispose();
			} // Fin del IF (disposing)

			// The fields are cleared whether or not disposing is true.
			this.dsEnfasis = null;
			this.cnBD = null;
			this.dcIns = null;
			this.dcUpd = null;
			this.dcSel = null;
			this.dcDel = null;

			base.Dispose(disposing);
		}
		#endregion Destructor
	} // Fin de la clase
} // Fin del namespace
