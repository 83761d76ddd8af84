/*
 * Reads, inserts, updates and deletes rows of TERCEROS_TCL keyed by CODTERCERO, and looks up
 * single names in the country, city, economic activity and bank tables. Every write reloads the
 * affected row into dsDatos through a Seleccionar overload, serializes the "Datos" table to JSON
 * and sends it to Motor.Auditoria.Pista with an operation code ("I", "U" or "D"). The update and
 * delete commands are built once in the constructor and reused; each call only sets their
 * parameter values. Updates take a before-snapshot, execute, then take an after-snapshot, so both
 * reads must stay on either side of the execution. dsDatos is replaced by every load and is what
 * the Datos property exposes.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Data.Common;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
	/// <summary>
	/// Data access class built on BaseBD; Motor, inherited from the base, creates the connection,
	/// commands, parameters and audit entries that every method here relies on.
	/// </summary>
	public class TercerosBD : BaseBD
	{
		#region Constructor/Destructor
		/// <summary>
		/// Single connection created in the constructor; the shared commands and every per-call
		/// command in the lookup and insert methods are created on it.
		/// </summary>
		private IDbConnection cnBD;
		/// <summary>
		/// Creates the shared commands and writes the fixed insert, update and delete texts; dcSel
		/// is left empty until a Seleccionar call supplies its text.
		/// </summary>
		public TercerosBD(Motor MotorBD)
			: base(MotorBD)
		{
			cnBD = Motor.CrearConnection();
			dcSel = Motor.CrearCommand(cnBD);
            dcSelEmp = Motor.CrearCommand(cnBD);
			// The adapter wraps dcSel, so whatever text and parameters a Seleccionar call puts in
			// dcSel are what CargarDatos runs through daDatos.
			daDatos = Motor.CrearDataAdapter(dcSel);
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);

			daDatos = Motor.CrearDataAdapter(dcSel);

            // Each Motor.CrearParam call returns the placeholder text concatenated into the SQL at
            // the position of the value, so column list and VALUES list must keep the same order.
            // FECHACREACION is the only parameter given an explicit DbType (Date).
            dcIns.CommandText = "INSERT INTO TERCEROS_TCL " +
								" (CODTERCERO,TERCERO,NIT,DV,TIPO,PUBLICA,CODCIUDAD, DIRECCION,TELEFONO,FAX ,CODALTERNO,TERCEROSIGLA,ESFONDO, " +
								" ESJUZGADO,ESOTRO,CODBANCO,NUMCUENTA,CUENTATIPO, TIPODOCUMENTO, TIPOPERSONA, PRIMERNOMBRE, SEGUNDONOMBRE, PRIMERAPELLIDO, SEGUNDOAPELLIDO, CODPAIS, " +
								" CODCIUDADTELEFONO, CELULAR, EMAIL, CODACTIVIDAD, USUARIO, FECHACREACION, CODDIRECCION) "

								+ " VALUES (" + Motor.CrearParam(dcIns, "CODTERCERO") + ","
											+ Motor.CrearParam(dcIns, "TERCERO") + ","
											+ Motor.CrearParam(dcIns, "NIT") + ","
											+ Motor.CrearParam(dcIns, "DV") + ","
											+ Motor.CrearParam(dcIns, "TIPO") + ","
											+ Motor.CrearParam(dcIns, "PUBLICA") + ","
											+ Motor.CrearParam(dcIns, "CODCIUDAD") + ","
											+ Motor.CrearParam(dcIns, "DIRECCION") + ","
											+ Motor.CrearParam(dcIns, "TELEFONO") + ","
											+ Motor.CrearParam(dcIns, "FAX") + ","
											+ Motor.CrearParam(dcIns, "CODALTERNO") + ","
											+ Motor.CrearParam(dcIns, "TERCEROSIGLA") + ","
											+ Motor.CrearParam(dcIns, "ESFONDO") + ","
											+ Motor.CrearParam(dcIns, "ESJUZGADO") + ","
											+ Motor.CrearParam(dcIns, "ESOTRO") + ","
											+ Motor.CrearParam(dcIns, "CODBANCO") + ","
											+ Motor.CrearParam(dcIns, "NUMCUENTA") + ","
											+ Motor.CrearParam(dcIns, "CUENTATIPO") + ","
											+ Motor.CrearParam(dcIns, "TIPODOCUMENTO") + ","
											+ Motor.CrearParam(dcIns, "TIPOPERSONA") + ","
											+ Motor.CrearParam(dcIns, "PRIMERNOMBRE") + ","
											+ Motor.CrearParam(dcIns, "SEGUNDONOMBRE") + ","
											+ Motor.CrearParam(dcIns, "PRIMERAPELLIDO") + ","
											+ Motor.CrearParam(dcIns, "SEGUNDOAPELLIDO") + ","
											+ Motor.CrearParam(dcIns, "CODPAIS") + ","
											+ Motor.CrearParam(dcIns, "CODCIUDADTELEFONO") + ","
											+ Motor.CrearParam(dcIns, "CELULAR") + ","
											+ Motor.CrearParam(dcIns, "EMAIL") + ","
											+ Motor.CrearParam(dcIns, "CODACTIVIDAD") + ","
											+ Motor.CrearParam(dcIns, "USUARIO") + ","
                                            + Motor.CrearParam(dcIns, "FECHACREACION", System.Data.DbType.Date) + ","
                                            + Motor.CrearParam(dcIns, "CODDIRECCION") + ")";

			// Parameters are declared here without values; Actualizar fills them by name through
			// Motor.ValorParam before each execution. The statement never touches USUARIO or
			// FECHACREACION, so creation data survives updates. "FechaMonitoreo=FechaMonitoreo"
			// assigns the column to itself, leaving it unchanged unless Actualizar rewrites that
			// literal. The WHERE parameter on CODTERCERO is declared last.
			dcUpd.CommandText = "UPDATE TERCEROS_TCL SET "
							+ "TERCERO=" + Motor.CrearParam(dcUpd, "TERCERO") + ", "
							+ "NIT=" + Motor.CrearParam(dcUpd, "NIT") + ", "
							+ "DV=" + Motor.CrearParam(dcUpd, "DV") + ", "
							+ "TIPO=" + Motor.CrearParam(dcUpd, "TIPO") + ", "
							+ "PUBLICA=" + Motor.CrearParam(dcUpd, "PUBLICA") + ", "
							+ "CODCIUDAD=" + Motor.CrearParam(dcUpd, "CODCIUDAD") + ", "
							+ "DIRECCION=" + Motor.CrearParam(dcUpd, "DIRECCION") + ", "
							+ "TELEFONO=" + Motor.CrearParam(dcUpd, "TELEFONO") + ", "
							+ "FAX=" + Motor.CrearParam(dcUpd, "FAX") + ", "
							+ "CODALTERNO=" + Motor.CrearParam(dcUpd, "CODALTERNO") + ", "
							+ "TERCEROSIGLA=" + Motor.CrearParam(dcUpd, "TERCEROSIGLA") + ", "
							+ "ESFONDO=" + Motor.CrearParam(dcUpd, "ESFONDO") + ", "
							+ "ESJUZGADO=" + Motor.CrearParam(dcUpd, "ESJUZGADO") + ", "
							+ "ESOTRO=" + Motor.CrearParam(dcUpd, "ESOTRO") + ", "
							+ "CODBANCO=" + Motor.CrearParam(dcUpd, "CODBANCO") + ", "
							+ "NUMCUENTA=" + Motor.CrearParam(dcUpd, "NUMCUENTA") + ", "
							+ "CUENTATIPO=" + Motor.CrearParam(dcUpd, "CUENTATIPO") + ", "
							+ "TIPODOCUMENTO=" + Motor.CrearParam(dcUpd, "TIPODOCUMENTO") + ", "
							+ "TIPOPERSONA=" + Motor.CrearParam(dcUpd, "TIPOPERSONA") + ", "
							+ "PRIMERNOMBRE=" + Motor.CrearParam(dcUpd, "PRIMERNOMBRE") + ", "
							+ "SEGUNDONOMBRE=" + Motor.CrearParam(dcUpd, "SEGUNDONOMBRE") + ", "
							+ "PRIMERAPELLIDO=" + Motor.CrearParam(dcUpd, "PRIMERAPELLIDO") + ", "
							+ "SEGUNDOAPELLIDO=" + Motor.CrearParam(dcUpd, "SEGUNDOAPELLIDO") + ", "
							+ "CODPAIS=" + Motor.CrearParam(dcUpd, "CODPAIS") + ", "
							+ "CODCIUDADTELEFONO=" + Motor.CrearParam(dcUpd, "CODCIUDADTELEFONO") + ", "
							+ "CELULAR=" + Motor.CrearParam(dcUpd, "CELULAR") + ", "
							+ "EMAIL=" + Motor.CrearParam(dcUpd, "EMAIL") + ", "
							+ "CODACTIVIDAD=" + Motor.CrearParam(dcUpd, "CODACTIVIDAD") + ", "
                            + "FECHAMODIFICACION=" + Motor.CrearParam(dcUpd, "FECHAMODIFICACION", System.Data.DbType.Date) + ", "
                            + "CODDIRECCION=" + Motor.CrearParam(dcUpd, "CODDIRECCION") + ", "
                            + "FechaMonitoreo=FechaMonitoreo , CODTERCEROMODALIDAD=" + Motor.CrearParam(dcUpd, "CODTERCEROMODALIDAD") + ", "
                            + "CODBANCOSUCURSAL=" + Motor.CrearParam(dcUpd, "CODBANCOSUCURSAL") + ", " 
                            + "NUMEROFONDOINVERSION=" + Motor.CrearParam(dcUpd, "NUMEROFONDOINVERSION") + ", " 
                            + "NOMBREFONDOINVERSION=" + Motor.CrearParam(dcUpd, "NOMBREFONDOINVERSION") + ", " 
                            + "CODTIPOFONDOINVERSION=" + Motor.CrearParam(dcUpd, "CODTIPOFONDOINVERSION") + ", "  
                            + "PAGONIT=" + Motor.CrearParam(dcUpd, "PAGONIT") + ", "  
                            + "PAGODV=" + Motor.CrearParam(dcUpd, "PAGODV") + " "
							
							+ "where CODTERCERO=" + Motor.CrearParam(dcUpd, "CODTERCERO");

			// Deletes by primary code only; Borrar sets the single CODTERCERO parameter before
			// running it.
			dcDel.CommandText = "Delete from TERCEROS_TCL WHERE CODTERCERO=" + Motor.CrearParam(dcDel, "CODTERCERO");


			// Empty text; loading through daDatos before any Seleccionar call has no query to run.
			dcSel.CommandText = @"";
		}

		/// <summary>
		/// With disposing true the connection and the four shared commands are released; the fields
		/// are set to null in both cases, so any method called after Dispose meets null references.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dcSel.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();

			}

			cnBD = null;
			dcSel = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;

			base.Dispose(disposing);
		}
		#endregion

		#region Metodos

		#region Insertar
		/// <summary>
		/// Builds and runs its own insert with every value bound at parameter creation, stamping
		/// the current user from Motor.Certificado.Usuario and the creation time, then reloads the
		/// new row and writes an "I" audit entry with it.
		/// </summary>
		public void Insertar(object CodTercero, string Tercero, object Nit, object Dv, string Tipo, Object Publica, decimal CodCiudad, Object Direccion, object Telefono, object Fax, object CodAlterno, object TerceroSigla, string EsFondo, string EsJuzgado, string EsOtro, object CodBanco, object NumCuenta, object CuentaTipo, object TipoDocumento, object TipoPersona, object PrimerNombre, object SegundoNombre, object PrimerApellido, object SegundoApellido, object CodPais, object CodCiudadTelefono, object Celular, object Email, object CodActividad, object oCodDireccion)
		{
			// Taken from the application's clock, unlike the monitoring date in Actualizar, which
			// uses the database-side expression from Motor.Sql.Now().
			DateTime oFecha = System.DateTime.Now;

			// The local dcIns hides the field of the same name; the statement built here, with its
			// values, is the one executed.
			using (IDbCommand dcIns = Motor.CrearCommand(cnBD))
			{
				dcIns.CommandText = @"INSERT INTO Terceros_TCL 
                                             (CODTERCERO, TERCERO, NIT, DV, TIPO, PUBLICA, CODCIUDAD, DIRECCION, TELEFONO, FAX, CODALTERNO, 
                                             TERCEROSIGLA, ESFONDO, ESJUZGADO, ESOTRO, CODBANCO, NUMCUENTA, CUENTATIPO, TIPODOCUMENTO, 
                                             TIPOPERSONA, PRIMERNOMBRE, SEGUNDONOMBRE, PRIMERAPELLIDO, SEGUNDOAPELLIDO, CODPAIS, CODCIUDADTELEFONO, 
                                             CELULAR, EMAIL, CODACTIVIDAD, USUARIO, FECHACREACION, CODDIRECCION)
                                             VALUES(" + Motor.CrearParam(dcIns, "CodTercero", CodTercero)
														 + "," + Motor.CrearParam(dcIns, "Tercero", Tercero)
														 + "," + Motor.CrearParam(dcIns, "Nit", Nit)
														 + "," + Motor.CrearParam(dcIns, "Dv", Dv)
														 + "," + Motor.CrearParam(dcIns, "Tipo", Tipo)
														 + "," + Motor.CrearParam(dcIns, "Publica", Publica)
														 + "," + Motor.CrearParam(dcIns, "CodCiudad", CodCiudad)
														 + "," + Motor.CrearParam(dcIns, "Direccion", Direccion)
														 + "," + Motor.CrearParam(dcIns, "Telefono", Telefono)
														 + "," + Motor.CrearParam(dcIns, "Fax", Fax)
														 + "," + Motor.CrearParam(dcIns, "CodAlterno", CodAlterno)
														 + "," + Motor.CrearParam(dcIns, "TerceroSigla", TerceroSigla)
														 + "," + Motor.CrearParam(dcIns, "EsFondo", EsFondo)
														 + "," + Motor.CrearParam(dcIns, "EsJuzgado", EsJuzgado)
														 + "," + Motor.CrearParam(dcIns, "EsOtro", EsOtro)
														 + "," + Motor.CrearParam(dcIns, "CodBanco", CodBanco)
														 + "," + Motor.CrearParam(dcIns, "NumCuenta", NumCuenta)
														 + "," + Motor.CrearParam(dcIns, "CuentaTipo", CuentaTipo)
														 + "," + Motor.CrearParam(dcIns, "TipoDocumento", TipoDocumento)
														 + "," + Motor.CrearParam(dcIns, "TipoPersona", TipoPersona)
                                                         + "," + Motor.CrearParam(dcIns, "PrimerNombre", PrimerNombre)
                                                         + "," + Motor.CrearParam(dcIns, "SegundoNombre", SegundoNombre)
                                                         + "," + Motor.CrearParam(dcIns, "PrimerApellido", PrimerApellido)
                                                         + "," + Motor.CrearParam(dcIns, "SegundoApellido", SegundoApellido)
                                                         + "," + Motor.CrearParam(dcIns, "CodPais", CodPais)
														 + "," + Motor.CrearParam(dcIns, "CodCiudadTelefono", CodCiudadTelefono)
														 + "," + Motor.CrearParam(dcIns, "Celular", Celular)
														 + "," + Motor.CrearParam(dcIns, "Email", Email)
														 + "," + Motor.CrearParam(dcIns, "CodActividad", CodActividad)
														 + "," + Motor.CrearParam(dcIns, "Usuario", Motor.Certificado.Usuario)
														 + "," + Motor.CrearParam(dcIns, "FechaCreacion", oFecha)
											             + "," + Motor.CrearParam(dcIns, "CodDireccion", oCodDireccion) + ")";

                // Must run before the reload below so the snapshot shows the row as stored.
                Motor.EjecutarNoQuery(dcIns);


				// CodTercero must not be null, because ToString on it would throw after the row is
				// already inserted. Under OracleClient with an active transaction this reload does
				// nothing and the snapshot comes from whatever dsDatos held before.
				this.Seleccionar(CodTercero.ToString(), true);
				String sDatos = Motor.Auditoria.SerializarJson(this.dsDatos.Tables["Datos"]);
				// "I" marks an insert; only the stored row is sent, with no before-image.
				Motor.Auditoria.Pista("CL", "Terceros", "I", sDatos);
			}
		}

        /// <summary>
        /// Same insert as the other overload plus the pension payment columns and PAGONIT/PAGODV;
        /// the pension values are filtered by the rules below before binding.
        /// </summary>
        public void Insertar(object CodTercero, string Tercero, object Nit, object Dv, string Tipo, Object Publica, decimal CodCiudad, Object Direccion, object Telefono, object Fax, object CodAlterno, object TerceroSigla, string EsFondo, string EsJuzgado, string EsOtro, object CodBanco, object NumCuenta, object CuentaTipo, object TipoDocumento, object TipoPersona, object PrimerNombre, object SegundoNombre, object PrimerApellido, object SegundoApellido, object CodPais, object CodCiudadTelefono, object Celular, object Email, object CodActividad, object oCodDireccion,   string esEsquemaPensionado, string modalidadPago,  string codBancoSucursal,  string numeroFondoInversion,  string nombreFondoInversion,  string tipoFondoInversion, string pagoNit, string pagoDV)
        {
            // Every pension detail starts as DBNull, so any input that fails a check below is
            // stored as NULL rather than rejected.
            Object modalidadPagoAux = DBNull.Value;
            Object codBancoSucursalAux = DBNull.Value;
            Object numeroFondoInversionAux = DBNull.Value;
            Object nombreFondoInversionAux =DBNull.Value;
            Object tipoFondoInversionAux= DBNull.Value;
            
            // Only the exact string "S" enables the pension columns; "s", "N", null or empty leave
            // all five at DBNull.
            if (esEsquemaPensionado == "S")
            {
                 if (Validar.EsNumero(modalidadPago))
                {
                    // Example: modalidadPago "2" becomes 2m and is stored in CODTERCEROMODALIDAD;
                    // a numeric value other than 1 or 2, such as "3", is stored too but leaves the
                    // four detail values at DBNull.
                    modalidadPagoAux = Convert.ToDecimal(modalidadPago);
                    // Mode 1 keeps only the bank branch; the fund inputs are ignored even when
                    // supplied.
                    if (Convert.ToDecimal(modalidadPagoAux) == 1)
                    {
                         if (Validar.EsNumero(codBancoSucursal))
                            codBancoSucursalAux = Convert.ToDecimal(codBancoSucursal);
                    }
                    // Mode 2 keeps the fund number, name and type and ignores codBancoSucursal.
                    // Example: number "15", name "  ", type "4" store 15, NULL and 4.
                    if (Convert.ToDecimal(modalidadPagoAux) == 2)
                    {
                         if (Validar.EsNumero(numeroFondoInversion))
                            numeroFondoInversionAux = Convert.ToDecimal(numeroFondoInversion);
                        // A null, empty or all-whitespace name stays NULL.
                        if (!string.IsNullOrWhiteSpace(nombreFondoInversion))
                            nombreFondoInversionAux = nombreFondoInversion;
                         if (Validar.EsNumero(tipoFondoInversion))
                            tipoFondoInversionAux = Convert.ToDecimal(tipoFondoInversion);
                    }
                }
            }
            DateTime oFecha = System.DateTime.Now;

            // This local dcIns also hides the field of the same name.
            IDbCommand dcIns = Motor.CrearCommand(cnBD);
            // Parameter names differ from the columns they fill (ModalidadPago goes to
            // CODTERCEROMODALIDAD, TipoFondoInversion to CODTIPOFONDOINVERSION); the mapping is
            // purely positional, so VALUES must follow the column list order exactly. pagoNit and
            // pagoDV are bound as given, without the pension checks.
            dcIns.CommandText = @"INSERT INTO Terceros_TCL (
                CODTERCERO, TERCERO, NIT, DV, TIPO, PUBLICA, CODCIUDAD, DIRECCION, TELEFONO, FAX, CODALTERNO, 
                TERCEROSIGLA, ESFONDO, ESJUZGADO, ESOTRO, CODBANCO, NUMCUENTA, CUENTATIPO, TIPODOCUMENTO, 
                TIPOPERSONA, PRIMERNOMBRE, SEGUNDONOMBRE, PRIMERAPELLIDO, SEGUNDOAPELLIDO, CODPAIS, CODCIUDADTELEFONO, 
                CELULAR, EMAIL, CODACTIVIDAD, USUARIO, FECHACREACION, CODDIRECCION,
                CODTERCEROMODALIDAD, CODBANCOSUCURSAL, NUMEROFONDOINVERSION, NOMBREFONDOINVERSION, CODTIPOFONDOINVERSION,
                PAGONIT, PAGODV)
                VALUES(" + Motor.CrearParam(dcIns, "CodTercero", CodTercero)
                                                 + "," + Motor.CrearParam(dcIns, "Tercero", Tercero)
                                                 + "," + Motor.CrearParam(dcIns, "Nit", Nit)
                                                 + "," + Motor.CrearParam(dcIns, "Dv", Dv)
                                                 + "," + Motor.CrearParam(dcIns, "Tipo", Tipo)
                                                 + "," + Motor.CrearParam(dcIns, "Publica", Publica)
                                                 + "," + Motor.CrearParam(dcIns, "CodCiudad", CodCiudad)
                                                 + "," + Motor.CrearParam(dcIns, "Direccion", Direccion)
                                                 + "," + Motor.CrearParam(dcIns, "Telefono", Telefono)
                                                 + "," + Motor.CrearParam(dcIns, "Fax", Fax)
                                                 + "," + Motor.CrearParam(dcIns, "CodAlterno", CodAlterno)
                                                 + "," + Motor.CrearParam(dcIns, "TerceroSigla", TerceroSigla)
                                                 + "," + Motor.CrearParam(dcIns, "EsFondo", EsFondo)
                                                 + "," + Motor.CrearParam(dcIns, "EsJuzgado", EsJuzgado)
                                                 + "," + Motor.CrearParam(dcIns, "EsOtro", EsOtro)
                                                 + "," + Motor.CrearParam(dcIns, "CodBanco", CodBanco)
                                                 + "," + Motor.CrearParam(dcIns, "NumCuenta", NumCuenta)
                                                 + "," + Motor.CrearParam(dcIns, "CuentaTipo", CuentaTipo)
                                                 + "," + Motor.CrearParam(dcIns, "TipoDocumento", TipoDocumento)
                                                 + "," + Motor.CrearParam(dcIns, "TipoPersona", TipoPersona)
                                                 + "," + Motor.CrearParam(dcIns, "PrimerNombre", PrimerNombre)
                                                 + "," + Motor.CrearParam(dcIns, "SegundoNombre", SegundoNombre)
                                                 + "," + Motor.CrearParam(dcIns, "PrimerApellido", PrimerApellido)
                                                 + "," + Motor.CrearParam(dcIns, "SegundoApellido", SegundoApellido)
                                                 + "," + Motor.CrearParam(dcIns, "CodPais", CodPais)
                                                 + "," + Motor.CrearParam(dcIns, "CodCiudadTelefono", CodCiudadTelefono)
                                                 + "," + Motor.CrearParam(dcIns, "Celular", Celular)
                                                 + "," + Motor.CrearParam(dcIns, "Email", Email)
                                                 + "," + Motor.CrearParam(dcIns, "CodActividad", CodActividad)
                                                 + "," + Motor.CrearParam(dcIns, "Usuario", Motor.Certificado.Usuario)
                                                 + "," + Motor.CrearParam(dcIns, "FechaCreacion", oFecha)
                                                 + "," + Motor.CrearParam(dcIns, "CodDireccion", oCodDireccion)
                                                 + "," + Motor.CrearParam(dcIns, "ModalidadPago", modalidadPagoAux)
                                                 + "," + Motor.CrearParam(dcIns, "CodBancoSucursal", codBancoSucursalAux)
                                                 + "," + Motor.CrearParam(dcIns, "NumeroFondoInversion", numeroFondoInversionAux)
                                                 + "," + Motor.CrearParam(dcIns, "NombreFondoInversion", nombreFondoInversionAux)
                                                 + "," + Motor.CrearParam(dcIns, "TipoFondoInversion", tipoFondoInversionAux)
                                                 + "," + Motor.CrearParam(dcIns, "PagoNit", pagoNit)
                                                 + "," + Motor.CrearParam(dcIns, "PagoDV", pagoDV)
                                                 + ")";
 
            // Executed before the reload so the audit snapshot reflects the inserted row.
            Motor.EjecutarNoQuery(dcIns);

            // Same reload and "I" audit as the other overload, under the same OracleClient
            // transaction condition.
            this.Seleccionar(CodTercero.ToString(), true);
            String sDatos = Motor.Auditoria.SerializarJson(this.dsDatos.Tables["Datos"]);
            Motor.Auditoria.Pista("CL", "Terceros", "I", sDatos);
        }
		#endregion

		#region Actualizar
		/// <summary>
		/// Metodo utilizado para actualizar
		/// </summary>		
		public void Actualizar(decimal CodTercero, string Tercero, Object Nit, Object Dv, string Tipo, Object Publica, decimal CodCiudad, Object Direccion, Object Telefono, Object Fax, Object CodAlterno, Object TerceroSigla, string EsFondo, string EsJuzgado, string EsOtro, Object CodBanco, Object NumCuenta, Object CuentaTipo, Object TipoDocumento, Object TipoPersona, Object PrimerNombre, Object SegundoNombre, Object PrimerApellido, Object SegundoApellido, Object CodPais, Object CodCiudadTelefono, Object Celular, Object Email, Object CodActividad, Object oCodDireccion)
		{
									

			// This overload writes NULL to all pension and payment columns on every call, so a
			// record updated through it loses CODTERCEROMODALIDAD, the fund details, PAGONIT and
			// PAGODV. Values are set by name into the shared dcUpd, replacing those of the
			// previous call.
			Motor.ValorParam(dcUpd, "CodTercero", CodTercero);
			Motor.ValorParam(dcUpd, "Tercero", Tercero);
			Motor.ValorParam(dcUpd, "Nit", Nit);
			Motor.ValorParam(dcUpd, "Dv", Dv);
			Motor.ValorParam(dcUpd, "Tipo", Tipo);
			Motor.ValorParam(dcUpd, "Publica", Publica);
			Motor.ValorParam(dcUpd, "CodCiudad", CodCiudad);
			Motor.ValorParam(dcUpd, "Direccion", Direccion);
			Motor.ValorParam(dcUpd, "Telefono", Telefono);
			Motor.ValorParam(dcUpd, "Fax", Fax);
			Motor.ValorParam(dcUpd, "CodAlterno", CodAlterno);
			Motor.ValorParam(dcUpd, "TerceroSigla", TerceroSigla);
			Motor.ValorParam(dcUpd, "EsFondo", EsFondo);
			Motor.ValorParam(dcUpd, "EsJuzgado", EsJuzgado);
			Motor.ValorParam(dcUpd, "EsOtro", EsOtro);
			Motor.ValorParam(dcUpd, "CodBanco", CodBanco);
			Motor.ValorParam(dcUpd, "NumCuenta", NumCuenta);
			Motor.ValorParam(dcUpd, "CuentaTipo", CuentaTipo);
			Motor.ValorParam(dcUpd, "TipoDocumento", TipoDocumento);
			Motor.ValorParam(dcUpd, "TipoPersona", TipoPersona);
			Motor.ValorParam(dcUpd, "PrimerNombre", PrimerNombre);
			Motor.ValorParam(dcUpd, "SegundoNombre", SegundoNombre);
			Motor.ValorParam(dcUpd, "PrimerApellido", PrimerApellido);
			Motor.ValorParam(dcUpd, "SegundoApellido", SegundoApellido);
			Motor.ValorParam(dcUpd, "CodPais", CodPais);
			Motor.ValorParam(dcUpd, "CodCiudadTelefono", CodCiudadTelefono);
			Motor.ValorParam(dcUpd, "Celular", Celular);
			Motor.ValorParam(dcUpd, "Email", Email);
			Motor.ValorParam(dcUpd, "CodActividad", CodActividad);
			// FechaModificacion uses the application's clock; the parameter was declared with
			// DbType.Date in the constructor.
			Motor.ValorParam(dcUpd, "FechaModificacion", System.DateTime.Now);
			Motor.ValorParam(dcUpd, "CodDireccion", oCodDireccion);
            // Explicit DBNull for the seven columns the other overload fills.
            Motor.ValorParam(dcUpd, "CODTERCEROMODALIDAD", DBNull.Value);
            Motor.ValorParam(dcUpd, "CODBANCOSUCURSAL", DBNull.Value);
            Motor.ValorParam(dcUpd, "NUMEROFONDOINVERSION", DBNull.Value);
            Motor.ValorParam(dcUpd, "NOMBREFONDOINVERSION", DBNull.Value);
            Motor.ValorParam(dcUpd, "CODTIPOFONDOINVERSION", DBNull.Value);
            Motor.ValorParam(dcUpd, "PAGONIT", DBNull.Value);
            Motor.ValorParam(dcUpd, "PAGODV", DBNull.Value);

			// The before-snapshot must be taken ahead of the execution; it reads through dcSel, so
			// the dcUpd values already set are not disturbed.
			this.Seleccionar(CodTercero.ToString(), true);
			String sDatosAntes = Motor.Auditoria.SerializarJson(this.dsDatos.Tables["Datos"]);

            // The monitoring check runs after every parameter holds its new value and compares the
            // command with the snapshot taken just above, using configuration entry 6376.
            // FechaMonitoreo is set to the database's current time only when the check reports a
            // change; otherwise the column keeps its value. The Replace matches the literal
            // "FechaMonitoreo=FechaMonitoreo" written in the constructor, so the two strings must
            // stay identical. The first line puts back that literal if an earlier call left the
            // database time in the shared text.
            dcUpd.CommandText = dcUpd.CommandText.Replace("FechaMonitoreo=" + Motor.Sql.Now() + " ", "FechaMonitoreo=FechaMonitoreo");
            if (Validar.EsCambioMonitoreo((DbCommand)dcUpd, sDatosAntes, Motor.LeerConfiguracion(6376, string.Empty)))
                dcUpd.CommandText = dcUpd.CommandText.Replace("FechaMonitoreo=FechaMonitoreo", "FechaMonitoreo=" + Motor.Sql.Now() + " ");

            // Runs the shared update with the values set above and the FechaMonitoreo text chosen
            // just before.
            Motor.EjecutarNoQuery(dcUpd);

			// Reloads the row after the update so the audit entry carries both images.
			this.Seleccionar(CodTercero.ToString(), true);
			String sDatosDespues = Motor.Auditoria.SerializarJson(this.dsDatos.Tables["Datos"]);
			// The after-image is passed first and the before-image second.
			Motor.Auditoria.Pista("CL", "Terceros", "U", sDatosDespues, sDatosAntes);

		}

        /// <summary>
        /// Same update as the other overload but fills the pension payment columns from the same
        /// rules the extended Insertar applies, and PAGONIT/PAGODV as given.
        /// </summary>
        public void Actualizar(decimal CodTercero, string Tercero, Object Nit, Object Dv, string Tipo, Object Publica, decimal CodCiudad, Object Direccion, Object Telefono, Object Fax, Object CodAlterno, Object TerceroSigla, string EsFondo, string EsJuzgado, string EsOtro, Object CodBanco, Object NumCuenta, Object CuentaTipo, Object TipoDocumento, Object TipoPersona, Object PrimerNombre, Object SegundoNombre, Object PrimerApellido, Object SegundoApellido, Object CodPais, Object CodCiudadTelefono, Object Celular, Object Email, Object CodActividad, Object oCodDireccion,   string esEsquemaPensionado,
            string modalidadPago,
            string codBancoSucursal,
            string numeroFondoInversion,
            string nombreFondoInversion,
            string tipoFondoInversion, string pagoNit, string pagoDV)
        {
            // DBNull defaults: a value that fails its check below is written as NULL, overwriting
            // whatever the row held.
            Object modalidadPagoAux = DBNull.Value;
            Object codBancoSucursalAux = DBNull.Value;
            Object numeroFondoInversionAux = DBNull.Value;
            Object nombreFondoInversionAux = DBNull.Value;
            Object tipoFondoInversionAux = DBNull.Value;

            // Only the exact string "S" fills the pension columns; otherwise all five are cleared
            // by this update.
            if (esEsquemaPensionado == "S")
            {
                if (Validar.EsNumero(modalidadPago))
                {
                    // Example: "1" stores 1m as CODTERCEROMODALIDAD and keeps only
                    // codBancoSucursal; "2" keeps only the three fund values.
                    modalidadPagoAux = Convert.ToDecimal(modalidadPago);
                    if (Convert.ToDecimal(modalidadPagoAux) == 1)
                    {
                        if (Validar.EsNumero(codBancoSucursal))
                            codBancoSucursalAux = Convert.ToDecimal(codBancoSucursal);
                    }
                    if (Convert.ToDecimal(modalidadPagoAux) == 2)
                    {
                        if (Validar.EsNumero(numeroFondoInversion))
                            numeroFondoInversionAux = Convert.ToDecimal(numeroFondoInversion);
                        if (!string.IsNullOrWhiteSpace(nombreFondoInversion))
                            nombreFondoInversionAux = nombreFondoInversion;
                        if (Validar.EsNumero(tipoFondoInversion))
                            tipoFondoInversionAux = Convert.ToDecimal(tipoFondoInversion);
                    }
                }
            }

            // Every parameter of dcUpd is assigned on each call, so no value carries over from an
            // earlier update.
            Motor.ValorParam(dcUpd, "CodTercero", CodTercero);
            Motor.ValorParam(dcUpd, "Tercero", Tercero);
            Motor.ValorParam(dcUpd, "Nit", Nit);
            Motor.ValorParam(dcUpd, "Dv", Dv);
            Motor.ValorParam(dcUpd, "Tipo", Tipo);
            Motor.ValorParam(dcUpd, "Publica", Publica);
            Motor.ValorParam(dcUpd, "CodCiudad", CodCiudad);
            Motor.ValorParam(dcUpd, "Direccion", Direccion);
            Motor.ValorParam(dcUpd, "Telefono", Telefono);
            Motor.ValorParam(dcUpd, "Fax", Fax);
            Motor.ValorParam(dcUpd, "CodAlterno", CodAlterno);
            Motor.ValorParam(dcUpd, "TerceroSigla", TerceroSigla);
            Motor.ValorParam(dcUpd, "EsFondo", EsFondo);
            Motor.ValorParam(dcUpd, "EsJuzgado", EsJuzgado);
            Motor.ValorParam(dcUpd, "EsOtro", EsOtro);
            Motor.ValorParam(dcUpd, "CodBanco", CodBanco);
            Motor.ValorParam(dcUpd, "NumCuenta", NumCuenta);
            Motor.ValorParam(dcUpd, "CuentaTipo", CuentaTipo);
            Motor.ValorParam(dcUpd, "TipoDocumento", TipoDocumento);
            Motor.ValorParam(dcUpd, "TipoPersona", TipoPersona);
            Motor.ValorParam(dcUpd, "PrimerNombre", PrimerNombre);
            Motor.ValorParam(dcUpd, "SegundoNombre", SegundoNombre);
            Motor.ValorParam(dcUpd, "PrimerApellido", PrimerApellido);
            Motor.ValorParam(dcUpd, "SegundoApellido", SegundoApellido);
            Motor.ValorParam(dcUpd, "CodPais", CodPais);
            Motor.ValorParam(dcUpd, "CodCiudadTelefono", CodCiudadTelefono);
            Motor.ValorParam(dcUpd, "Celular", Celular);
            Motor.ValorParam(dcUpd, "Email", Email);
            Motor.ValorParam(dcUpd, "CodActividad", CodActividad);
            Motor.ValorParam(dcUpd, "FechaModificacion", System.DateTime.Now);
            Motor.ValorParam(dcUpd, "CodDireccion", oCodDireccion);
            // The numeric mode is stored even when it is neither 1 nor 2; in that case the four
            // detail columns are set to NULL.
            Motor.ValorParam(dcUpd, "CODTERCEROMODALIDAD", modalidadPagoAux);
            Motor.ValorParam(dcUpd, "CODBANCOSUCURSAL", codBancoSucursalAux);
            Motor.ValorParam(dcUpd, "NUMEROFONDOINVERSION", numeroFondoInversionAux);
            Motor.ValorParam(dcUpd, "NOMBREFONDOINVERSION", nombreFondoInversionAux);
            Motor.ValorParam(dcUpd, "CODTIPOFONDOINVERSION", tipoFondoInversionAux);
            // Bound as given, independent of the pension flag.
            Motor.ValorParam(dcUpd, "PAGONIT", pagoNit);
            Motor.ValorParam(dcUpd, "PAGODV", pagoDV);

            // Before-snapshot taken ahead of execution, as in the other overload.
            this.Seleccionar(CodTercero.ToString(), true);
            String sDatosAntes = Motor.Auditoria.SerializarJson(this.dsDatos.Tables["Datos"]);

            // The restore only matches if Motor.Sql.Now() returns the same text it returned when
            // the previous call wrote it into dcUpd.
            dcUpd.CommandText = dcUpd.CommandText.Replace("FechaMonitoreo=" + Motor.Sql.Now() + " ", "FechaMonitoreo=FechaMonitoreo");
            if (Validar.EsCambioMonitoreo((DbCommand)dcUpd, sDatosAntes, Motor.LeerConfiguracion(6376, string.Empty)))
                dcUpd.CommandText = dcUpd.CommandText.Replace("FechaMonitoreo=FechaMonitoreo", "FechaMonitoreo=" + Motor.Sql.Now() + " ");

            // Executes with the monitoring date either kept or set, as decided above.
            Motor.EjecutarNoQuery(dcUpd);

            this.Seleccionar(CodTercero.ToString(), true);
            String sDatosDespues = Motor.Auditoria.SerializarJson(this.dsDatos.Tables["Datos"]);
            // "U" entry with after-image then before-image.
            Motor.Auditoria.Pista("CL", "Terceros", "U", sDatosDespues, sDatosAntes);

        }
		#endregion

		#region Borrar
		/// <summary>
		/// Metodo utilizado para eliminar un registro
		/// </summary>
		public void Borrar(decimal CodTercero)
		{
			// Only the primary code is needed; the delete removes at most the row with that code.
			Motor.ValorParam(dcDel, "CODTERCERO", CodTercero);

			// The snapshot must be taken before the delete, since the row no longer exists
			// afterwards.
			this.Seleccionar(CodTercero.ToString(), true);
			String sDatos = Motor.Auditoria.SerializarJson(this.dsDatos.Tables["Datos"]);

			Motor.EjecutarNoQuery(dcDel);
			// The audit entry is written after the delete succeeds and carries the image of the
			// removed row.
			Motor.Auditoria.Pista("CL", "Terceros", "D", sDatos);
		}
		#endregion

		#region CargarFiltro
		/// <summary>
		/// Builds a chain of " AND column=placeholder" conditions, each with its own parameter. "0"
		/// means no filter for sTipoPersona and sTipo, and an empty string means none for
		/// CodTercero. Example: ("", "P", "0") yields only the Tipo condition.
		/// </summary>
		public IDbCommand CargarFiltro(String CodTercero, String sTipo, String sTipoPersona)
		{
			IDbCommand oCommand;

			using (oCommand = Motor.CrearCommand(cnBD))
			{
                // Appended to whatever text Motor.CrearCommand gave the new command.
                if (sTipoPersona != "0")
                    oCommand.CommandText = oCommand.CommandText + " AND TipoPersona=" + Motor.CrearParam(oCommand, "TipoPersona", sTipoPersona);
                // CodTercero must not be null, since ToString is called on it.
                if (CodTercero.ToString() != "")
				    oCommand.CommandText = oCommand.CommandText + " AND Codtercero= " + Motor.CrearParam(oCommand, "Codtercero", CodTercero);
                if (sTipo != "0")
                    oCommand.CommandText = oCommand.CommandText + " AND Tipo=" + Motor.CrearParam(oCommand, "Tipo", sTipo);
			}
			// The caller receives the command with its conditions and parameters.
			return oCommand;
		}
		#endregion

		#region ValidaTercero
		/// <summary>
		/// Metodo utilizado para traer el Tercero
		/// </summary>		
		public String ValidaTercero(String CodTercero)
		{
			using (IDbCommand oCommand = Motor.CrearCommand(cnBD))
			{
				// Reads the third-party name for one code; the result is the ToString of the
				// scalar LeerEscalar returns.
				oCommand.CommandText = "Select TER.TERCERO from TERCEROS_TCL TER WHERE TER.codtercero=" + Motor.CrearParam(oCommand, "codtercero", CodTercero);
				return Motor.LeerEscalar(oCommand, "").ToString();
			}
		}
		#endregion

		#region ValidaPais
		public String ValidaPais(String CodPais)
		{
			using (IDbCommand oCommand = Motor.CrearCommand(cnBD))
			{
				// Country name lookup by code.
				oCommand.CommandText = "select PA.PAIS from pais_th PA WHERE PA.codPais=" + Motor.CrearParam(oCommand, "codPais", CodPais);
				return Motor.LeerEscalar(oCommand, "").ToString();
			}
		}
		#endregion

		#region ValidaActividadEconomica
		public String ValidaActividadEconomica(String CodActividad)
		{
			

			using (IDbCommand oCommand = Motor.CrearCommand(cnBD))
			{
				// Only activities with ACTIVO = "S" match; an inactive code reads the same as a
				// missing one.
				oCommand.CommandText = "select Actividad from ACTIVIDADECONOMICA_TH WHERE codActividad=" + Motor.CrearParam(oCommand, "codActividad", CodActividad) + " AND ACTIVO= " + Motor.CrearParam(oCommand, "ACTIVO", "S");
				return Motor.LeerEscalar(oCommand, "").ToString();
			}
		}
		#endregion

		#region ValidaCiudad
		public String ValidaCiudad(String CodCiudad)
		{
			

			using (IDbCommand oCommand = Motor.CrearCommand(cnBD))
			{
				// City name lookup by code.
				oCommand.CommandText = "select CIU.CIUDAD from ciudad_th CIU WHERE CIU.codCiudad=" + Motor.CrearParam(oCommand, "codCiudad", CodCiudad);
				return Motor.LeerEscalar(oCommand, "").ToString();
			}
		}
		#endregion

		#region Seleccionar
		/// <summary>
		/// Metodo utilizado para cargar un  registro
		/// </summary>
		public void Seleccionar(String CodTercero)
		{
			// A fresh DataSet, so no table from an earlier load leaks into this one.
			dsDatos = new DataSet();
			// dcSel is reused by both Seleccionar overloads; clearing before CrearParam keeps only
			// this call's CODTERCERO parameter.
			dcSel.Parameters.Clear();
			// This column list includes PAGONIT and PAGODV.
			String sql = @"SELECT CODTERCERO,TERCERO,NIT,DV,TIPO,PUBLICA,CODCIUDAD,
									DIRECCION,TELEFONO,FAX,CODALTERNO,TERCEROSIGLA,ESFONDO,
									ESJUZGADO,ESOTRO,CODBANCO,NUMCUENTA,CUENTATIPO, TIPODOCUMENTO, 
										TIPOPERSONA, PRIMERNOMBRE, SEGUNDONOMBRE, PRIMERAPELLIDO, SEGUNDOAPELLIDO, CODPAIS, 
										CODCIUDADTELEFONO, CELULAR, EMAIL, CODACTIVIDAD, CODDIRECCION, CODTERCEROMODALIDAD, 
                                            CODBANCOSUCURSAL, NUMEROFONDOINVERSION, NOMBREFONDOINVERSION, CODTIPOFONDOINVERSION, PAGONIT, 
                                            PAGODV FROM TERCEROS_TCL WHERE CODTERCERO = " + Motor.CrearParam(dcSel, "CODTERCERO", CodTercero);
 			
			dcSel.CommandText = sql;

			
			// Fills table "Datos" through daDatos, which runs dcSel as just set.
			Motor.CargarDatos(dsDatos, daDatos, "Datos");

            //metoto para consumo de jason
            String datos = Motor.Auditoria.SerializarJson(this.dsDatos.Tables["Datos"]);
            // Every call of this overload writes an "S" audit entry with the loaded row.
            Motor.Auditoria.Pista("CL", "Terceros", "S", datos);

        }


        //metodo que valida la informacion de tercero
        public string Existeempleado(String CodTercero)
        {
            // Replaces dsDatos with an empty DataSet, so the Datos property returns null until the
            // next Seleccionar loads a table.
            dsDatos = new DataSet();
            // Uses its own command, so dcSel and its parameters stay as the last Seleccionar left
            // them.
            dcSelEmp.Parameters.Clear();
            // Selects the constant 1, so a matching row yields that value and its text is
            // returned.
            String sql = @"SELECT 1 FROM TERCEROS_TCL where codtercero=" + Motor.CrearParam(dcSelEmp, "CODTERCERO", CodTercero);
            dcSelEmp.CommandText = sql;
            return Motor.LeerEscalar(dcSelEmp, "").ToString(); ;
        }
        #endregion


        #region Seleccionar 2

        
        /// <summary>
        /// Loads the row like the one-argument overload but writes no audit entry; the write
        /// methods use it for their snapshots.
        /// </summary>
        public void Seleccionar(String CodTercero, bool auditoriaConsulta)
		{
			// Skips the load only when the provider is OracleClient and a transaction is active;
			// then dsDatos keeps its previous content, which may hold another row or, if never
			// loaded, be null.
			if (Motor.Certificado.ProveedorBD != EVROLIN.HG.BD.EnumProveedorBD.OracleClient || (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
			{
				dsDatos = new DataSet();
				dcSel.Parameters.Clear();
				// The column list stops at CODTIPOFONDOINVERSION, so PAGONIT and PAGODV are absent
				// from the audit snapshots built from this load.
				String sql = @"SELECT CODTERCERO,TERCERO,NIT,DV,TIPO,PUBLICA,CODCIUDAD,
								DIRECCION,TELEFONO,FAX,CODALTERNO,TERCEROSIGLA,ESFONDO,
								ESJUZGADO,ESOTRO,CODBANCO,NUMCUENTA,CUENTATIPO, TIPODOCUMENTO, 
									TIPOPERSONA, PRIMERNOMBRE, SEGUNDONOMBRE, PRIMERAPELLIDO, SEGUNDOAPELLIDO, CODPAIS, 
									CODCIUDADTELEFONO, CELULAR, EMAIL, CODACTIVIDAD, CODDIRECCION, CODTERCEROMODALIDAD, 
                                    CODBANCOSUCURSAL, NUMEROFONDOINVERSION, NOMBREFONDOINVERSION, CODTIPOFONDOINVERSION 
                                    FROM TERCEROS_TCL WHERE CODTERCERO = " + Motor.CrearParam(dcSel, "CODTERCERO", CodTercero);

				dcSel.CommandText = sql;
 				
				// Refills "Datos" in the new DataSet through daDatos over dcSel.
				Motor.CargarDatos(dsDatos, daDatos, "Datos");
			}
		}
        #endregion


        #region ValidaBaco
        public String ValidaBaco(String CodBanco)
        {


            using (IDbCommand oCommand = Motor.CrearCommand(cnBD))
            {
                // Bank name lookup by code.
                oCommand.CommandText = "select BC.BANCO from banco_th BC WHERE BC.CodBanco=" + Motor.CrearParam(oCommand, "CodBanco", CodBanco);
                return Motor.LeerEscalar(oCommand, "").ToString();
            }
        }
		#endregion

		#endregion


		#region Propiedades

		public DataSet dsFiltro;
		/// <summary>
		/// Separate command for Existeempleado so its parameter clearing does not touch dcSel.
		/// </summary>
		private IDbCommand dcSelEmp;
		/// <summary>
		/// Shared by both Seleccionar overloads and wrapped by daDatos; its text and parameters are
		/// rewritten on every load.
		/// </summary>
		private IDbCommand dcSel;
		private IDbCommand dcIns;
		/// <summary>
		/// Built once; parameter values persist between Actualizar calls until overwritten.
		/// </summary>
		private IDbCommand dcUpd;
		private IDbCommand dcDel;

		private IDbDataAdapter daDatos;
		/// <summary>
		/// Replaced by each Seleccionar and by Existeempleado; it is null until the first of these
		/// runs.
		/// </summary>
		private DataSet dsDatos;
		#region Datos
		/// <summary>
		/// Returns the "Datos" table of the last load; null after Existeempleado, and a
		/// null-reference error before any load.
		/// </summary>
		public DataTable Datos
		{
			get
			{

				return dsDatos.Tables["Datos"];

			}

		}
		#endregion

		#endregion
	}

}
