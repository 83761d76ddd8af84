/*
 * Stores and reads request records in Peticion_TH, their generated files in PeticionArchivo_TH,
 * and the per-report sequence rows in SecuenciaPeticion_TH, all through the shared Motor helper.
 * Every method opens its own connection and writes its SQL with named placeholders from
 * Motor.CrearParam, with values bound under the same names. Requests are inserted with a new
 * global sequence number and audited. Background workers then list the 'I' rows, mark them 'R'
 * under a Propietario, read back their own reservations and move them to a final state. Files are
 * stored as blobs and streamed back in chunks, and VerificarEliminar purges expired files and
 * requests after copying them to Procesado_TH. The dsPeticion dataset is the one piece of shared
 * state: loaders fill it and the DataSource properties and insert audits read it.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using Modelo = EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD.Contexto;

namespace EVROLIN.HG.BD {

	/// <summary>
	/// Each public method obtains a fresh connection and command from Motor and releases them
	/// before returning. A sequence of steps such as reserve-then-process or the cleanup in
	/// VerificarEliminar is just a series of separate calls made in order.
	/// </summary>
	public class PeticionBD : BaseBD {

		//DAL Parametros
		public string ConexionBD;
		/// <summary>
		/// UsuarioBD, ClaveBD and ConexionBD above are written only by InfoConexion. They are null
		/// until it runs and become empty strings when the requested CodConexion has no Conexion_TH
		/// row.
		/// </summary>
		public string UsuarioBD;
		public string ClaveBD;
		/// <summary>
		/// Shared result holder: the CargarFiltro overloads, CargarFiltroPorReferencia* and
		/// Seleccionar fill its "Peticion" table, CargarPeticionArchivo fills PeticionArchivoDs,
		/// and DataSourceFiltro, DataSourcePeticionArchivo and the Insertar audits read them back.
		/// </summary>
		private PeticionDs dsPeticion;

		/// <summary>
		/// Diccionario para llevar el conteo de usuarios por conexion
		/// </summary>
		private static Hashtable htCuentaConexion = new Hashtable();
		public readonly HGContexto _contexto;


		/// <summary>
		/// Contructor de la clase, inicia el dataset
		/// </summary>
		public PeticionBD(Motor MotorBD) : base(MotorBD) {
			// The dataset is created here because every loader and every Insertar overload writes
			// into or serializes from it; none of them creates it on demand.
			dsPeticion = new PeticionDs();
			_contexto = new HGContexto(this.Motor);


		}



		/// <summary>
		/// Obtener xml con los parametros de una petición.
		/// </summary>
		public string ParamXML(long CodPeticion) {

			string Lista;
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			cm = Motor.CrearCommand(cnn);
			// CrearParam returns the provider-specific placeholder text that is spliced into the
			// SQL, and ValorParam binds the value under the same name. Both must use the identical
			// name, a pattern repeated throughout the class.
			cm.CommandText = "Select ParamXML from Peticion_TH where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion");
			Motor.ValorParam(cm,"CodPeticion",CodPeticion);
			// The scalar is cast directly to string, with "" given to LeerEscalar as the default,
			// the same convention the other text readers follow.
			Lista = (string) Motor.LeerEscalar(cm,"");
			cm.Dispose();
			cnn.Dispose();
			return Lista;
		}
		/// <summary>
		/// Obtener el código de reporte de una petición.
		/// </summary>
		public decimal CodReporte(long codPeticion) {
			decimal Lista;
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			cm = Motor.CrearCommand(cnn);
			cm.CommandText = "Select CodReporte from Peticion_TH where CodPeticion="  + Motor.CrearParam(cm,"CodPeticion");
			Motor.ValorParam(cm,"CodPeticion",codPeticion);
			// Convert.ToDecimal accepts whatever numeric or string type the provider returns for
			// CodReporte, and 0 is the default handed to LeerEscalar.
			Lista = Convert.ToDecimal(Motor.LeerEscalar(cm,0));
			cm.Dispose();
			cnn.Dispose();
			return Lista;
		}
        /// <summary>
        /// Obtener  el usuario que realizó la petición.
        /// </summary>
        public decimal ObtenerUsuario(long codPeticion)
        {
            decimal Usuario = 0;
            IDbCommand cm;
            IDbConnection cnn = Motor.CrearConnection();
            cm = Motor.CrearCommand(cnn);
            cm.CommandText = "Select Usuario from Peticion_TH where CodPeticion=" + Motor.CrearParam(cm, "CodPeticion");
            Motor.ValorParam(cm, "CodPeticion", codPeticion);
            // The column is read as a string and parsed afterwards. For "1234" the method returns
            // 1234; for text that is not a number TryParse fails and the initial 0 is returned.
            string usuario =(string)Motor.LeerEscalar(cm, 0);
            decimal.TryParse(usuario, out Usuario);
            cm.Dispose();
            cnn.Dispose();
            return Usuario;
        }
		/// <summary>
		/// Cambiar Estado.
		/// </summary>
		public void CambiarEstado(long CodPeticion,enumPeticionEstado Estado,string EstadoDescripcion) {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					cm.CommandText = "Update Peticion_TH set Estado = " + Motor.CrearParam(cm,"Estado");
					// The description is bound as a non-Unicode string of size 1000, the same
					// declaration used by the other status updates.
					cm.CommandText += ",EstadoDescripcion = " + Motor.CrearParam(cm,"EstadoDescripcion",DbType.AnsiString,1000);
					// The timestamp comes from the database's own clock via Motor.Sql.Now(), so
					// EstadoFecha does not depend on the application server's time.
					cm.CommandText += ",EstadoFecha = " + Motor.Sql.Now();
					cm.CommandText += " Where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion");
					// The stored state is the first letter of the enum member's name. A member
					// whose name begins with "I" is written as "I", and two members sharing an
					// initial letter would be stored identically. ResolverNombreEstadoPeticion
					// applies the same rule.
					Motor.ValorParam(cm,"Estado",Enum.GetName(typeof(enumPeticionEstado),Estado).Substring(0,1));
					Motor.ValorParam(cm,"EstadoDescripcion",EstadoDescripcion);
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}

		/// <summary>
		/// Cambiar Estado y Tipo.
		/// </summary>
		public void CambiarEstadoTipo(long CodPeticion, enumPeticionEstado Estado, string EstadoDescripcion,string sTipoPeticion)
        {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// Same update as CambiarEstado with PETICIONTIPO also replaced, so state,
					// description, timestamp and type change in one statement.
					cm.CommandText = "Update Peticion_TH set Estado = " + Motor.CrearParam(cm,"Estado");
					cm.CommandText += ",EstadoDescripcion = " + Motor.CrearParam(cm,"EstadoDescripcion",DbType.AnsiString,1000);
					cm.CommandText += ",EstadoFecha = " + Motor.Sql.Now();
					cm.CommandText += ",PETICIONTIPO = " + Motor.CrearParam(cm,"PeticionTipo");
					cm.CommandText += " Where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion");
					Motor.ValorParam(cm,"Estado",Enum.GetName(typeof(enumPeticionEstado),Estado).Substring(0,1));
					Motor.ValorParam(cm,"EstadoDescripcion",EstadoDescripcion);
					Motor.ValorParam(cm,"PeticionTipo",sTipoPeticion);
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}

		/// <summary>
		/// Cambiar Estado y Tipo sin descripción.
		/// </summary>
		public void CambiarEstadoSinDesc(long CodPeticion, string sTipoPeticion, enumPeticionEstado Estado)
        {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// Unlike CambiarEstadoTipo this leaves EstadoDescripcion as it was and only
					// rewrites state, timestamp and type.
					cm.CommandText = "Update Peticion_TH set Estado = " + Motor.CrearParam(cm,"Estado");
					cm.CommandText += ",EstadoFecha = " + Motor.Sql.Now();
					cm.CommandText += ",PETICIONTIPO = " + Motor.CrearParam(cm,"PeticionTipo");
					cm.CommandText += " Where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion");
					Motor.ValorParam(cm,"Estado",Enum.GetName(typeof(enumPeticionEstado),Estado).Substring(0,1));
					Motor.ValorParam(cm,"PeticionTipo",sTipoPeticion);
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}

		/// <summary>
		/// Cambiar Estado a Iniciado, EstadoDescripcion a Iniciado y cambiar tipo.
		/// </summary>
		public void CambiarEstadoIniciado(long CodPeticion, string PeticionTipo, string EstadoDescripcion)
        {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// The state is hard-coded to 'I', the value ListaIniciales and Reservar look
					// for. This is how a request is put back in the queue. EstadoFecha is not
					// touched here.
					cm.CommandText = "Update Peticion_TH set Estado = 'I'";
					cm.CommandText += ",EstadoDescripcion = " + Motor.CrearParam(cm,"EstadoDescripcion",DbType.AnsiString,1000);
					cm.CommandText += ",PeticionTipo = " + Motor.CrearParam(cm,"PeticionTipo");
					cm.CommandText += " Where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion");
					Motor.ValorParam(cm,"EstadoDescripcion",EstadoDescripcion);
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					Motor.ValorParam(cm,"PeticionTipo",PeticionTipo);
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}

		/// <summary>
		/// Removes every file row of the request regardless of TipoArchivo. The value is passed
		/// straight to CrearParam, so no separate ValorParam call is needed.
		/// </summary>
		public void BorrarArchivoPeticion(long CodPeticion) {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					cm.CommandText = "DELETE PETICIONARCHIVO_TH WHERE CODPETICION=" + Motor.CrearParam(cm,"Peticion",CodPeticion);
					Motor.EjecutarNoQuery(cm);
				}
			}
		}


		/// <summary>
		/// Actualizar los parámetros del XML de una petición.
		/// </summary>
		public void ActualizarParamXML(long CodPeticion, string ParamXML) {

			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// Replaces the stored parameter XML wholesale; callers that want to change one
					// parameter must read it with ParamXML first and write the whole document
					// back.
					cm.CommandText = "Update Peticion_TH set ParamXML = " + Motor.CrearParam(cm,"ParamXML");
					cm.CommandText += " Where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion");
					Motor.ValorParam(cm,"ParamXML", ParamXML);
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}


		/// <summary>
		/// Actualizar la petición.
		/// </summary>
		public void ActualizarPeticion(long CodPeticion, string nombrePeticion) {

			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn) {
				cm = Motor.CrearCommand(cnn);
				using (cm) {
					// Renames the request by overwriting the PETICION column; nothing else on the
					// row changes.
					cm.CommandText = "UPDATE PETICION_TH SET PETICION = " + Motor.CrearParam(cm, "Peticion");
					cm.CommandText += " WHERE CODPETICION = " + Motor.CrearParam(cm, "CodPeticion");
					Motor.ValorParam(cm, "Peticion", nombrePeticion);
					Motor.ValorParam(cm, "CodPeticion", CodPeticion);
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}

		/// <summary>
		/// Obtener el nombre de una petición.
		/// </summary>
		public string Peticion(long codPeticion) {
			using (IDbConnection cnn = Motor.CrearConnection()) {
				using (IDbCommand cm = Motor.CrearCommand(cnn)) {
					cm.CommandText = "SELECT PETICION FROM PETICION_TH WHERE CODPETICION = " + Motor.CrearParam(cm, "codPeticion", codPeticion);
					// LeerEscalar gets "" as its default and the result is converted with
					// ToString, so the caller receives text rather than an object.
					return Motor.LeerEscalar(cm, "").ToString();
				}//using
			}//using
		}



		/// <summary>
		/// BORRAR los archivos de las peticiones que fueron ejecutadas con anterioridad
		/// </summary>
		public void EliminarArchivoPorFecha(string CodConexion, DateTime FechaCorteEL, DateTime FechaCorteWeb) {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// Oracle receives "Delete (subquery)", deleting through the joined inline
					// view. SQL Server receives "DELETE PA FROM ... where exists (...)", deleting
					// PeticionArchivo_TH rows for which the correlated subquery finds a match.
					cm.CommandText = Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "Delete " : "DELETE PA FROM PeticionArchivo_TH PA where exists "; 
					cm.CommandText += " (  Select *"
						+"    FROM PeticionArchivo_TH "
						+"   INNER JOIN Peticion_TH P ON P.CODPETICION = PeticionArchivo_TH.CODPETICION "
						+"    LEFT JOIN Reporte_TH R ON R.CodReporte = P.CodReporte "
						+"   where PeticionArchivo_TH.CodPeticion = P.CodPeticion " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "" : "and PA.CodPeticion = P.CodPeticion ")
						+"   and p.CodConexion =" + Motor.CrearParam(cm,"CodConexion")
						+"   and ((R.TIEMPOVIGENCIA IS NOT NULL AND P.Fecha < " + Motor.Sql.Now() + " - R.TIEMPOVIGENCIA) OR "
							  +"       (R.CODMODULO = 'EL' AND R.TIEMPOVIGENCIA IS NULL AND P.FECHA < " + Motor.CrearParam(cm,"FechaCorteEL",FechaCorteEL)+") OR "
							  +"       ((R.CODMODULO <> 'EL' OR R.CODMODULO IS NULL) AND R.TIEMPOVIGENCIA IS NULL AND P.FECHA < " + Motor.CrearParam(cm,"FechaCorteWeb",FechaCorteWeb)+")) "
						+"   and p.CodPeticion not in "
						+"  ( " 
						+" Select P2.CodPeticion from Peticion_TH P2 " 
						+"     where P2.CodPeticion in(select CodPeticion from FirmaDigitalPeticion_VFD) "
						+"      OR P2.CodPeticion in(select CodPeticion from FirmaDigitalGestionar_TFD) "
						+"      OR P2.CodPeticion in(select CodPeticion from DestinoEnviar_TH) "
						+"      OR P2.CodPeticion in(select CodPeticion from Solicitudviatico_TVT ) "
						+"      OR P2.CodPeticion in(select CodPeticion from ReporteMasivoEjecucion_TH) "
						+"      OR P2.CodPeticion in(select codpeticion from PETICIONPAGO_TH) "
						+"   ) )";
					Motor.ValorParam(cm,"CodConexion",CodConexion);
					Motor.ValorParam(cm,"FechaCorteEL",FechaCorteEL);
					Motor.ValorParam(cm,"FechaCorteWeb",FechaCorteWeb);
					Motor.EjecutarNoQuery(cm);
					// The audit entry records only the two cutoff dates, formatted as short dates,
					// not the deleted rows.
					Motor.Auditoria.Pista("HG","PeticionArchivo","D",string.Format("Fecha Corte EL={0} Fecha Corte Web{1}",FechaCorteEL.ToShortDateString(),FechaCorteWeb.ToShortDateString()));
				}//using
			}//using
		}


		/// <summary>
		/// BORRAR las peticiones que cumplan con la fecha de corte
		/// </summary>
		public void EliminarPeticionPorFecha(string CodConexion, DateTime FechaCorteEL, DateTime FechaCorteWeb) {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// Same Oracle/SQL Server split as EliminarArchivoPorFecha: on SQL Server the
					// outer Peticion_TH is correlated to P through P.CodPeticion =
					// Peticion_TH.CodPeticion.
					cm.CommandText = Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "Delete " : "DELETE Peticion_TH where exists";
					cm.CommandText += " ( Select *" 
						+" from Peticion_TH P " 
						+"   LEFT JOIN Reporte_TH R ON R.CodReporte = P.CodReporte "
						+" where " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "" : "P.CodPeticion = Peticion_TH.CodPeticion and ") + "P.CodConexion =" + Motor.CrearParam(cm,"CodConexion")
						+" and ((R.TIEMPOVIGENCIA IS NOT NULL AND P.Fecha < " + Motor.Sql.Now() + " - R.TIEMPOVIGENCIA) OR "
						+"       (R.CODMODULO = 'EL' AND R.TIEMPOVIGENCIA IS NULL AND P.FECHA < " + Motor.CrearParam(cm,"FechaCorteEL",FechaCorteEL) + ") OR "
						+"       ((R.CODMODULO <> 'EL' OR R.CODMODULO IS NULL) AND R.TIEMPOVIGENCIA IS NULL AND P.FECHA < " + Motor.CrearParam(cm,"FechaCorteWeb",FechaCorteWeb) + ")) "
						+" and P.CodPeticion not in "
						+"  ( " 
						+"    Select P2.CodPeticion from Peticion_TH P2 " 
						+"      where P2.CodPeticion in(select CodPeticion from FirmaDigitalPeticion_VFD) "
						+"       OR P2.CodPeticion in(select CodPeticion from PeticionArchivo_TH) "
						+"       OR P2.CodPeticion in(select CodPeticion from FirmaDigitalGestionar_TFD) "
						+"       OR P2.CodPeticion in(select CodPeticion from DestinoEnviar_TH) "
						+"       OR P2.CodPeticion in(select CodPeticion from Solicitudviatico_TVT ) "
						+"       OR P2.CodPeticion in(select CodPeticion from ReporteMasivoEjecucion_TH) "
						+"       OR P2.CodPeticion in(select codpeticion from PETICIONPAGO_TH) "
						+"  ))";

					Motor.ValorParam(cm,"CodConexion",CodConexion);
					Motor.ValorParam(cm,"FechaCorteEL",FechaCorteEL);
					Motor.ValorParam(cm,"FechaCorteWeb",FechaCorteWeb);
					Motor.EjecutarNoQuery(cm);
					// Unlike the file purge, this audit entry also records the CodConexion that
					// was purged.
					Motor.Auditoria.Pista("HG","Peticion","D",string.Format("Fecha Corte EL={0} Fecha Corte Web={1} CodConexion={2}",FechaCorteEL.ToShortDateString(),FechaCorteWeb.ToShortDateString(),CodConexion));
				}//using
			}//using
		}

		/// <summary>
		/// COPIAR las peticiones que cumplan con la fecha de corte a Procesado_TH
		/// </summary>
		public void CopiarPeticionPorFecha(string CodConexion, DateTime FechaCorteWeb, DateTime FechaCorteEL) {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// Each copied request becomes a Procesado_TH row whose CodProceso is the
					// CodPeticion, with Grupo 'PT' and Porc 0. The remaining columns are carried
					// over unchanged.
					cm.CommandText = "Insert into Procesado_TH (CodProceso,Grupo,Proceso,Usuario,Fecha,ProcesoTipo,Estado,"
						+"EstadoDescripcion,EstadoFecha,Porc,ParamXML,Propietario,CodConexion,Peso,FechaIni) "
						+" Select CodPeticion,'PT',Peticion,Usuario,Fecha,PeticionTipo,Estado,EstadoDescripcion,EstadoFecha,0,"
						+"ParamXML,Propietario,CodConexion,Peticion_TH.Peso,FechaIni " 
						+" from Peticion_TH "
						+"  LEFT JOIN Reporte_TH R ON R.CodReporte = Peticion_TH.CodReporte "
						+" where CodConexion =" + Motor.CrearParam(cm,"CodConexion")
						+" and ((R.TIEMPOVIGENCIA IS NOT NULL AND Peticion_TH.Fecha < " + Motor.Sql.Now() + " - R.TIEMPOVIGENCIA) OR "
						+"       (R.CODMODULO = 'EL' AND R.TIEMPOVIGENCIA IS NULL AND Peticion_TH.FECHA < " + Motor.CrearParam(cm,"FechaCorteEL",FechaCorteEL) + ") OR "
						+"       ((R.CODMODULO <> 'EL' OR R.CODMODULO IS NULL) AND R.TIEMPOVIGENCIA IS NULL AND Peticion_TH.FECHA < " + Motor.CrearParam(cm,"FechaCorteWeb",FechaCorteWeb) + ")) "
						+" and CodPeticion not in "
						+"  ( "
						+"    Select P.CodPeticion from Peticion_TH P "
						+"      where P.CodPeticion in(SELECT CodPeticion from FirmaDigitalPeticion_VFD) "
						+"       OR P.CodPeticion in(select CodPeticion from PeticionArchivo_TH) "
						+"       OR P.CodPeticion in(select CodPeticion from FirmaDigitalGestionar_TFD) "
						+"       OR P.CodPeticion in(select CodPeticion from DestinoEnviar_TH) "
						+"       OR P.CodPeticion in(select CodPeticion from Solicitudviatico_TVT ) "
						+"       OR P.CodPeticion in(select CodPeticion from ReporteMasivoEjecucion_TH) "
						+"       OR P.CodPeticion in(select codpeticion from PETICIONPAGO_TH) "
						+"  )";

					Motor.ValorParam(cm,"CodConexion",CodConexion);
					Motor.ValorParam(cm,"FechaCorteEL",FechaCorteEL);
					Motor.ValorParam(cm,"FechaCorteWeb",FechaCorteWeb);
					Motor.EjecutarNoQuery(cm);
					// Audited as an insert into Procesado rather than as a change to Peticion_TH.
					Motor.Auditoria.Pista("HG","Procesado","I",string.Format("Fecha Corte EL={0} Fecha Corte Web={1} CodConexion={2}",FechaCorteEL.ToShortDateString(),FechaCorteWeb.ToShortDateString(),CodConexion));
				}//using
			}//using
		}


		/// <summary>
		/// Insertar el archivo generado en la base de datos.
		/// </summary>
		public void InsertarArchivo(long CodPeticion,Stream stream,string Formato) {
			IDbCommand cm,cm1;
			// The whole stream is read into one array sized from Length. The stream must support
			// Length and fit in an int, and it is closed here, so the caller cannot reuse it
			// afterwards.
			int i = (int)stream.Length;
			byte[] Archivo = new byte[i];
			stream.Read(Archivo,0,i);
			stream.Close();

			IDbConnection cnn = Motor.CrearConnection();
			using(cnn){
				cm = Motor.CrearCommand(cnn);
				using(cm){
					cm1 = Motor.CrearCommand(cnn);
					using(cm1){
						// All existing file rows of the request, of any TipoArchivo, are deleted
						// before the new MAIN row is inserted. Calling this twice therefore leaves
						// one file row, not two.
						cm1.CommandText="Delete from PeticionArchivo_TH where CodPeticion=" + Motor.CrearParam(cm1,"CodPeticion");
						Motor.ValorParam(cm1,"CodPeticion",CodPeticion);
						Motor.EjecutarNoQuery(cm1);

						// TipoArchivo is fixed to 'MAIN', the blob parameter is declared with the
						// exact byte count, and Formato is limited to 10 non-Unicode characters.
						cm.CommandText = "Insert into PeticionArchivo_TH (CodPeticion,TipoArchivo,Archivo,Formato) values ("
							+ Motor.CrearParam(cm,"CodPeticion") + ",'MAIN',"
							+ Motor.CrearParam(cm,"Archivo",DbType.Binary,i) + ","
							+ Motor.CrearParam(cm,"Formato",DbType.AnsiString,10) + ")";
						Motor.ValorParam(cm,"CodPeticion",CodPeticion);
						Motor.ValorParam(cm,"Archivo",Archivo);
						Motor.ValorParam(cm,"Formato",Formato);
						Motor.EjecutarNoQuery(cm);
					}//using
				}//using
			}//using
		}


		/// <summary>
		/// Insertar el archivo generado en la base de datos.
		/// </summary>
		public void InsertarPeticionArchivo(long CodPeticion,string Formato, string TipoArchivo) {
			IDbCommand cm;

			IDbConnection cnn = Motor.CrearConnection();
			using(cnn){
				cm = Motor.CrearCommand(cnn);
				using(cm){
					// The row is created with an empty blob from Motor.Sql.EmptyBlob() instead of
					// content. GeneraDatosPeticion reports false for it because the stored length
					// is 0.
					cm.CommandText = "Insert into PeticionArchivo_TH (CodPeticion,TipoArchivo,Formato,Archivo) values ("
						+ Motor.CrearParam(cm,"CodPeticion") + ","
						+ Motor.CrearParam(cm,"TipoArchivo") + ","
						+ Motor.CrearParam(cm,"Formato",DbType.AnsiString,10) + ","
						+ Motor.Sql.EmptyBlob() + ")";
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					Motor.ValorParam(cm,"TipoArchivo",TipoArchivo);
					Motor.ValorParam(cm,"Formato",Formato);
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}



		/// <summary>
		/// Determinar si existe un registro dado el nombre de la petición y el estado
		/// </summary>
		public bool Existe(string Peticion, string Estado)
        {
			decimal Cantidad;
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					cm.CommandText = "Select count(*) from Peticion_TH where Peticion=" + Motor.CrearParam(cm,"Peticion");
					// A blank or whitespace Estado leaves the state filter out, and its parameter
					// is not created. The later ValorParam call is guarded by the same test so the
					// two stay in step.
					cm.CommandText += string.IsNullOrWhiteSpace(Estado) ? string.Empty : " and Estado =" + Motor.CrearParam(cm,"Estado");
					cm.CommandText += " and CodConexion=" + Motor.CrearParam(cm,"CodConexion");
					Motor.ValorParam(cm,"Peticion",Peticion);
					if (!string.IsNullOrWhiteSpace(Estado))
						Motor.ValorParam(cm,"Estado",Estado);
					// The connection code is taken from the current certificate's Entidad, so the
					// check only sees requests of the caller's own entity.
					Motor.ValorParam(cm,"CodConexion",Motor.Certificado.Entidad);//CodConexion
					Cantidad = decimal.Parse(Motor.LeerEscalar(cm).ToString());
				}//using
			}//using
			// Any positive count means a match; for example, two matching rows return true and
			// none returns false.
			return (Cantidad != 0);
		}

		/// <summary>
		/// Determinar el formato del archivo.
		/// </summary>
		public string LeerFormatoArchivo(long CodPeticion){
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					cm.CommandText = "Select Formato from PeticionArchivo_TH where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion");
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					// "PDF" is handed to LeerEscalar as the default for a request that has no file
					// row.
					return (string) Motor.LeerEscalar(cm,"PDF");
				}//using
			}//using
		}

		/// <summary>
		/// Determinar el nombre de la petición.
		/// </summary>
		public string LeerPeticion(long CodPeticion){
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					cm.CommandText = "Select Peticion from Peticion_TH where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion");
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					// Non-superusers only see their own requests, plus AFM-type requests when
					// ACCIONOBJETO_VAH grants them permission 'E' on PETICIONAFM. Otherwise the
					// query finds nothing and "" is returned.
					if (!Motor.Seguridad.EsSuperUsuario()) {
						cm.CommandText += " AND (USUARIO = " + Motor.CrearParam(cm, "Usuario") +
							" OR (PETICIONTIPO = 'AFM' AND EXISTS (SELECT * FROM ACCIONOBJETO_VAH AO WHERE AO.OBJETO = 'PETICIONAFM' AND AO.PERMISO = 'E' AND AO.USUARIO = "+ Motor.NombreParam("Usuario") +")))";
						Motor.ValorParam(cm, "Usuario", Motor.Certificado.Usuario);
					}
					return (string) Motor.LeerEscalar(cm,"");
				}//using
			}//using
		}

		/// <summary>
		/// Determinar si el archivo tiene datos.
		/// </summary>
		public bool GeneraDatosPeticion(long CodPeticion){
			decimal Longitud = 0;
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// SiNulo maps a NULL blob length to 0, so both a missing blob and an empty one
					// give false.
					cm.CommandText = "Select " + Motor.Sql.SiNulo(Motor.Sql.Length("Archivo"), "0") +
						" from PeticionArchivo_TH where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion");
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					Longitud = decimal.Parse(Motor.LeerEscalar(cm,0).ToString());
					if(Longitud == 0)
						return false;
					else
						return true;
				}//using
			}//using
		}

		/// <summary>
		/// Leer el archivo de la base de datos y escribirlo en el flujo de salida
		/// </summary>
		public void LeerArchivo(Stream stSalida,long CodPeticion){
			long iTamano;
			long iStart = 0;
			// Chunk size of 131072 bytes (128 KB) per GetBytes call.
			byte[] blBuffer = new byte[131072];
			IDbCommand cm;

			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				// The connection is opened explicitly because a data reader needs an open
				// connection; the finally block closes it even if writing to stSalida throws.
				cnn.Open();
				try {
					cm = Motor.CrearCommand(cnn);
					using (cm) {
						cm.CommandText = "Select Archivo from PeticionArchivo_TH where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion");
						Motor.ValorParam(cm,"CodPeticion",CodPeticion);
						// SequentialAccess lets the blob be read in pieces without loading the
						// whole value; only the first row is used.
						using (IDataReader dr = Motor.CrearDataReader(cm, CommandBehavior.SequentialAccess)) {
							if (dr.Read()){
								// GetBytes returns how many bytes it copied from offset iStart,
								// and the loop stops at 0. A 300000-byte file is written as
								// 131072, 131072 and 37856 bytes.
								while((iTamano = dr.GetBytes(0,iStart,blBuffer,0,131072)) != 0){
									stSalida.Write(blBuffer,0,(int)iTamano);
									// Each chunk is flushed as soon as it is written, so the
									// receiver gets data progressively.
									stSalida.Flush();
									iStart = iStart + iTamano;
								}//Fin del while
							}
						}
					}
				} finally {
					cnn.Close();
				}
			}//Fin del using
		}
		/// <summary>
		/// Leer el archivo de un tipo dado de la base de datos y escribirlo en el flujo de salida
		/// </summary>
		public void LeerArchivoFormato(Stream stSalida, long CodPeticion,string TipoArchivo)
        {
			long iTamano;
			long iStart = 0;
			// This variant uses 20000-byte chunks and does not flush between writes; a 45000-byte
			// file is written as 20000, 20000 and 5000 bytes.
			byte[] blBuffer = new byte[20000];
			IDbCommand cm;

			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cnn.Open();
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// Only the file row of the given TipoArchivo is streamed; if none exists
					// nothing is written and no error is raised.
					cm.CommandText = "Select Archivo from PeticionArchivo_TH where CodPeticion=" + Motor.CrearParam(cm,"CodPeticion")
						+ " and TipoArchivo=" + Motor.CrearParam(cm,"TipoArchivo");
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					Motor.ValorParam(cm,"TipoArchivo",TipoArchivo);

					using (IDataReader dr = Motor.CrearDataReader(cm, CommandBehavior.SequentialAccess)) {
						if (dr.Read()){
							while((iTamano = dr.GetBytes(0,iStart,blBuffer,0,20000))!= 0){
								stSalida.Write(blBuffer,0,(int)iTamano);
								iStart = iStart + iTamano;
							}//Fin del while
						}
					}
				}
			}//Fin del using
		}

		/// <summary>
		/// Insertar en la BD una nueva petición.
		/// </summary>
		public long Insertar(string Peticion,string PeticionTipo,string ParamXML,string Propietario,string Estado,decimal Peso,object oCodReporte)
        {
			// The new code is taken from the global "Peticion" sequence before the insert and
			// returned to the caller, who uses it with the file and state methods.
			long CodPeticion = Motor.ValorSecuenciaGlobal("Peticion");
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			cm = Motor.CrearCommand(cnn);
			cm.CommandText = "Insert into Peticion_TH (CodPeticion,Peticion,Usuario,PeticionTipo,"
				+ @"
        ParamXML,Estado,EstadoDescripcion,Propietario,CodConexion,Peso, CodReporte, USUARIOIP) values("
				+ Motor.CrearParam(cm,"CodPeticion") + ","
				+ Motor.CrearParam(cm,"Peticion") + ","
				+ Motor.CrearParam(cm,"Usuario") + ","
				+ Motor.CrearParam(cm,"PeticionTipo") + ","
				+ Motor.CrearParam(cm,"ParamXML") + ","
				+ Motor.CrearParam(cm,"Estado") + ","
				+ Motor.CrearParam(cm,"EstadoDescripcion") + ","
				+ Motor.CrearParam(cm,"Propietario") + ","
				+ Motor.CrearParam(cm,"CodConexion") + ","
				+ Motor.CrearParam(cm,"Peso") + ","
				+ Motor.CrearParam(cm,"CodReporte") + ","
				+ Motor.CrearParam(cm,"USUARIOIP") + ")";
			Motor.ValorParam(cm,"CodPeticion",CodPeticion);
			Motor.ValorParam(cm,"Peticion",Peticion);
			// User, connection code and IP come from Motor.Certificado, so the row records whoever
			// holds the current certificate.
			Motor.ValorParam(cm,"Usuario",Motor.Certificado.Usuario);
			Motor.ValorParam(cm, "PeticionTipo", PeticionTipo);
			Motor.ValorParam(cm,"ParamXML",ParamXML);
			Motor.ValorParam(cm,"Estado",Estado);
			// EstadoDescripcion always starts as "Iniciado" in this overload, whatever Estado is
			// passed.
			Motor.ValorParam(cm,"EstadoDescripcion","Iniciado");
			Motor.ValorParam(cm,"Propietario",Propietario);
			Motor.ValorParam(cm,"CodConexion",Motor.Certificado.Entidad);
			Motor.ValorParam(cm,"Peso",Peso);
			// oCodReporte is typed object and handed unchanged to ValorParam, so the caller
			// decides what value is bound for CodReporte.
			Motor.ValorParam(cm,"CodReporte",oCodReporte);
			Motor.ValorParam(cm, "USUARIOIP", Motor.Certificado.UsuarioIP);
			Motor.EjecutarNoQuery(cm);
			// The inserted row is reloaded into dsPeticion so the audit can serialize it. When
			// Seleccionar skips its query, the serialized table is whatever dsPeticion already
			// held.
			Seleccionar(CodPeticion, true);
			string Datos = Motor.Auditoria.SerializarJson(dsPeticion.Tables["Peticion"]);
			Motor.Auditoria.Pista("HG","Peticion","I",Datos);
			return CodPeticion;
		}


		/// <summary>
		/// Insertar en la BD una nueva petición.
		/// </summary>
		public long Insertar(string Peticion, string PeticionTipo, string ParamXML, string Propietario, string Estado, decimal Peso, string Modulo, object oCodReporte)
		{
			long CodPeticion = Motor.ValorSecuenciaGlobal("Peticion");
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// Same insert as the first overload with the Modulo column added; CodReporte
					// and USUARIOIP are still written.
					cm.CommandText = "Insert into Peticion_TH (CodPeticion,Peticion,Usuario,PeticionTipo,"
						+ @"
            ParamXML,Estado,EstadoDescripcion,Propietario,CodConexion,Peso,Modulo, CodReporte, USUARIOIP) values("
					+ Motor.CrearParam(cm, "CodPeticion") + ","
					+ Motor.CrearParam(cm, "Peticion") + ","
					+ Motor.CrearParam(cm, "Usuario") + ","
					+ Motor.CrearParam(cm, "PeticionTipo") + ","
					+ Motor.CrearParam(cm, "ParamXML") + ","
					+ Motor.CrearParam(cm, "Estado") + ","
					+ Motor.CrearParam(cm, "EstadoDescripcion") + ","
					+ Motor.CrearParam(cm, "Propietario") + ","
					+ Motor.CrearParam(cm, "CodConexion") + ","
					+ Motor.CrearParam(cm, "Peso") + ","
					+ Motor.CrearParam(cm, "Modulo") + ","
					+ Motor.CrearParam(cm, "CodReporte") + ","
					+ Motor.CrearParam(cm, "USUARIOIP") + ")";
					Motor.ValorParam(cm, "CodPeticion", CodPeticion);
					Motor.ValorParam(cm, "Peticion", Peticion);
					Motor.ValorParam(cm, "Usuario", Motor.Certificado.Usuario);
					Motor.ValorParam(cm, "PeticionTipo", PeticionTipo);
					Motor.ValorParam(cm, "ParamXML", ParamXML);
					Motor.ValorParam(cm, "Estado", Estado);
					Motor.ValorParam(cm, "EstadoDescripcion", "Iniciado");
					Motor.ValorParam(cm, "Propietario", Propietario);
					Motor.ValorParam(cm, "CodConexion", Motor.Certificado.Entidad);
					Motor.ValorParam(cm, "Peso", Peso);
					Motor.ValorParam(cm, "Modulo", Modulo);
					Motor.ValorParam(cm, "CodReporte", oCodReporte);
					Motor.ValorParam(cm, "USUARIOIP", Motor.Certificado.UsuarioIP);
					Motor.EjecutarNoQuery(cm);
					Seleccionar(CodPeticion, true);
					string Datos = Motor.Auditoria.SerializarJson(dsPeticion.Tables["Peticion"]);
					Motor.Auditoria.Pista("HG", "Peticion", "I", Datos);
				}
			}
			return CodPeticion;
		}

		/// <summary>
		/// Insertar en la BD una nueva petición con descripcion.
		/// </summary>
		public long Insertar(string Peticion, string PeticionTipo, string ParamXML, string Propietario, string Estado, string EstadoDescripcion, decimal Peso, string Modulo, object oCodReporte)
		{
			long CodPeticion = Motor.ValorSecuenciaGlobal("Peticion");
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					cm.CommandText = "Insert into Peticion_TH (CodPeticion,Peticion,Usuario,PeticionTipo,"
						+ @"
            ParamXML,Estado,EstadoDescripcion,Propietario,CodConexion,Peso,Modulo, CodReporte, USUARIOIP) values("
					+ Motor.CrearParam(cm, "CodPeticion") + ","
					+ Motor.CrearParam(cm, "Peticion") + ","
					+ Motor.CrearParam(cm, "Usuario") + ","
					+ Motor.CrearParam(cm, "PeticionTipo") + ","
					+ Motor.CrearParam(cm, "ParamXML") + ","
					+ Motor.CrearParam(cm, "Estado") + ","
					+ Motor.CrearParam(cm, "EstadoDescripcion") + ","
					+ Motor.CrearParam(cm, "Propietario") + ","
					+ Motor.CrearParam(cm, "CodConexion") + ","
					+ Motor.CrearParam(cm, "Peso") + ","
					+ Motor.CrearParam(cm, "Modulo") + ","
					+ Motor.CrearParam(cm, "CodReporte") + ","
					+ Motor.CrearParam(cm, "USUARIOIP") + ")";
					Motor.ValorParam(cm, "CodPeticion", CodPeticion);
					Motor.ValorParam(cm, "Peticion", Peticion);
					Motor.ValorParam(cm, "Usuario", Motor.Certificado.Usuario);
					Motor.ValorParam(cm, "PeticionTipo", PeticionTipo);
					Motor.ValorParam(cm, "ParamXML", ParamXML);
					Motor.ValorParam(cm, "Estado", Estado);
					// A null, empty or whitespace description falls back to "Iniciado", the
					// default the other overloads always use.
					Motor.ValorParam(cm, "EstadoDescripcion", String.IsNullOrWhiteSpace(EstadoDescripcion)? "Iniciado" : EstadoDescripcion);
					Motor.ValorParam(cm, "Propietario", Propietario);
					Motor.ValorParam(cm, "CodConexion", Motor.Certificado.Entidad);
					Motor.ValorParam(cm, "Peso", Peso);
					Motor.ValorParam(cm, "Modulo", Modulo);
					Motor.ValorParam(cm, "CodReporte", oCodReporte);
					Motor.ValorParam(cm, "USUARIOIP", Motor.Certificado.UsuarioIP);
					Motor.EjecutarNoQuery(cm);
					Seleccionar(CodPeticion, true);
					string Datos = Motor.Auditoria.SerializarJson(dsPeticion.Tables["Peticion"]);
					Motor.Auditoria.Pista("HG", "Peticion", "I", Datos);
				}
			}
			return CodPeticion;
		}



		/// <summary>
		/// Insertar en la BD una nueva petición.
		/// </summary>
		public long Insertar(string Peticion,string PeticionTipo,string ParamXML,string Propietario,string Estado,decimal Peso)
		{
			long CodPeticion = Motor.ValorSecuenciaGlobal("Peticion");
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// This overload writes neither Modulo nor CodReporte, leaving them to the
					// table's defaults.
					cm.CommandText = "Insert into Peticion_TH (CodPeticion,Peticion,Usuario,PeticionTipo,"
						+ @"
        ParamXML,Estado,EstadoDescripcion,Propietario,CodConexion,Peso, USUARIOIP) values("
					+ Motor.CrearParam(cm, "CodPeticion") + ","
					+ Motor.CrearParam(cm, "Peticion") + ","
					+ Motor.CrearParam(cm, "Usuario") + ","
					+ Motor.CrearParam(cm, "PeticionTipo") + ","
					+ Motor.CrearParam(cm, "ParamXML") + ","
					+ Motor.CrearParam(cm, "Estado") + ","
					+ Motor.CrearParam(cm, "EstadoDescripcion") + ","
					+ Motor.CrearParam(cm, "Propietario") + ","
					+ Motor.CrearParam(cm, "CodConexion") + ","
					+ Motor.CrearParam(cm, "Peso") + ","
					+ Motor.CrearParam(cm, "USUARIOIP") + ")";
					Motor.ValorParam(cm, "CodPeticion", CodPeticion);
					Motor.ValorParam(cm, "Peticion", Peticion);
					Motor.ValorParam(cm, "Usuario", Motor.Certificado.Usuario);
					Motor.ValorParam(cm, "PeticionTipo", PeticionTipo);
					Motor.ValorParam(cm, "ParamXML", ParamXML);
					Motor.ValorParam(cm, "Estado", Estado);
					Motor.ValorParam(cm, "EstadoDescripcion", "Iniciado");
					Motor.ValorParam(cm, "Propietario", Propietario);
					Motor.ValorParam(cm, "CodConexion", Motor.Certificado.Entidad);
					Motor.ValorParam(cm, "Peso", Peso);
					Motor.ValorParam(cm, "USUARIOIP", Motor.Certificado.UsuarioIP);
					Motor.EjecutarNoQuery(cm);
					Seleccionar(CodPeticion, true);
					string Datos = Motor.Auditoria.SerializarJson(dsPeticion.Tables["Peticion"]);
					Motor.Auditoria.Pista("HG", "Peticion", "I", Datos);
				}//using
			}//using
			return CodPeticion;
		}

		/// <summary>
		/// Insertar en la BD una nueva petición.
		/// </summary>
		public long Insertar(string Peticion, string PeticionTipo, string ParamXML, string Propietario, string Estado, decimal Peso, string Usuario, string CodConexion)
		{
			long CodPeticion = Motor.ValorSecuenciaGlobal("Peticion");
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// Same insert as the previous overload, except that Usuario and CodConexion
					// come from the arguments instead of the certificate. The IP still comes from
					// the certificate.
					cm.CommandText = "Insert into Peticion_TH (CodPeticion,Peticion,Usuario,PeticionTipo,"
						+ @"
        ParamXML,Estado,EstadoDescripcion,Propietario,CodConexion,Peso, USUARIOIP) values("
					+ Motor.CrearParam(cm, "CodPeticion") + ","
					+ Motor.CrearParam(cm, "Peticion") + ","
					+ Motor.CrearParam(cm, "Usuario") + ","
					+ Motor.CrearParam(cm, "PeticionTipo") + ","
					+ Motor.CrearParam(cm, "ParamXML") + ","
					+ Motor.CrearParam(cm, "Estado") + ","
					+ Motor.CrearParam(cm, "EstadoDescripcion") + ","
					+ Motor.CrearParam(cm, "Propietario") + ","
					+ Motor.CrearParam(cm, "CodConexion") + ","
					+ Motor.CrearParam(cm, "Peso") + ","
					+ Motor.CrearParam(cm, "USUARIOIP") + ")";
					Motor.ValorParam(cm, "CodPeticion", CodPeticion);
					Motor.ValorParam(cm, "Peticion", Peticion);
					Motor.ValorParam(cm, "Usuario", Usuario);
					Motor.ValorParam(cm, "PeticionTipo", PeticionTipo);
					Motor.ValorParam(cm, "ParamXML", ParamXML);
					Motor.ValorParam(cm, "Estado", Estado);
					Motor.ValorParam(cm, "EstadoDescripcion", "Iniciado");
					Motor.ValorParam(cm, "Propietario", Propietario);
					Motor.ValorParam(cm, "CodConexion", CodConexion);
					Motor.ValorParam(cm, "Peso", Peso);
					Motor.ValorParam(cm, "USUARIOIP", Motor.Certificado.UsuarioIP);
					Motor.EjecutarNoQuery(cm);
					Seleccionar(CodPeticion, true);
					string Datos = Motor.Auditoria.SerializarJson(dsPeticion.Tables["Peticion"]);
					Motor.Auditoria.Pista("HG", "Peticion", "I", Datos);
				}//using
			}//using
			return CodPeticion;
		}


		/// <summary>
		/// Insertar en la BD una nueva petición.
		/// </summary>
		public long Insertar(string Peticion, string PeticionTipo, string ParamXML, string Propietario, string Estado, decimal Peso, string Modulo)
		{
			long CodPeticion = Motor.ValorSecuenciaGlobal("Peticion");
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// Writes Modulo but not CodReporte.
					cm.CommandText = "Insert into Peticion_TH (CodPeticion,Peticion,Usuario,PeticionTipo,"
						+ @"
            ParamXML,Estado,EstadoDescripcion,Propietario,CodConexion,Peso,Modulo, USUARIOIP) values("
					+ Motor.CrearParam(cm, "CodPeticion") + ","
					+ Motor.CrearParam(cm, "Peticion") + ","
					+ Motor.CrearParam(cm, "Usuario") + ","
					+ Motor.CrearParam(cm, "PeticionTipo") + ","
					+ Motor.CrearParam(cm, "ParamXML") + ","
					+ Motor.CrearParam(cm, "Estado") + ","
					+ Motor.CrearParam(cm, "EstadoDescripcion") + ","
					+ Motor.CrearParam(cm, "Propietario") + ","
					+ Motor.CrearParam(cm, "CodConexion") + ","
					+ Motor.CrearParam(cm, "Peso") + ","
					+ Motor.CrearParam(cm, "Modulo") + ","
					+ Motor.CrearParam(cm, "USUARIOIP") + ")";
					Motor.ValorParam(cm, "CodPeticion", CodPeticion);
					Motor.ValorParam(cm, "Peticion", Peticion);
					Motor.ValorParam(cm, "Usuario", Motor.Certificado.Usuario);
					Motor.ValorParam(cm, "PeticionTipo", PeticionTipo);
					Motor.ValorParam(cm, "ParamXML", ParamXML);
					Motor.ValorParam(cm, "Estado", Estado);
					Motor.ValorParam(cm, "EstadoDescripcion", "Iniciado");
					Motor.ValorParam(cm, "Propietario", Propietario);
					Motor.ValorParam(cm, "CodConexion", Motor.Certificado.Entidad);
					Motor.ValorParam(cm, "Peso", Peso);
					Motor.ValorParam(cm, "Modulo", Modulo);
					Motor.ValorParam(cm, "USUARIOIP", Motor.Certificado.UsuarioIP);
					Motor.EjecutarNoQuery(cm);
					Seleccionar(CodPeticion, true);
					string Datos = Motor.Auditoria.SerializarJson(dsPeticion.Tables["Peticion"]);
					Motor.Auditoria.Pista("HG", "Peticion", "I", Datos);
				}//using
			}//using
			return CodPeticion;
		}

		/// <summary>
		/// Eliminar los archivos y elementos que se tengan que eliminar.
		/// </summary>
		public void VerificarEliminar(string CodConexion)
        {
			//PARAMETROS DIAS A CONSULTAR DE LAS PETICIONES ANTERIORES A LA FECHA ACTUAL
			double diasEL = Double.Parse(Motor.LeerConfiguracion(4, "7")) * (-1);
			// Configuration entries 4 and 6047 give the retention days for EL and for web
			// requests, each defaulting to "7". They are negated so that AddDays moves back in
			// time.
			double diasWeb = Double.Parse(Motor.LeerConfiguracion(6047, "7")) * (-1);
			// With the default of 7, each cutoff is this moment minus seven days.
			DateTime FechaCorteEL = DateTime.Now.AddDays(diasEL);
			// The order below matters. Files go first, because the copy and the delete skip
			// requests that still have file rows. Requests are copied to Procesado_TH before they
			// are deleted, so they stay recorded after removal.
			DateTime FechaCorteWeb = DateTime.Now.AddDays(diasWeb);

			//ELIMINAR PETICIONARCHIVO DE LAS ANTERIORES A LA FECHA ACTUAL (PARAMETRO)
			EliminarArchivoPorFecha(CodConexion, FechaCorteEL, FechaCorteWeb);

			//COPIAR LAS PETICIONES ENTRE EL TODO Y LA DIFERENCIA DE LA FECHA A PROCESADO_TH
			CopiarPeticionPorFecha(CodConexion, FechaCorteWeb, FechaCorteEL);

			//ELIMINAR LAS PETICIONES ANTERIORES A LA FECHA ACTUAL (PARAMETRO)
			EliminarPeticionPorFecha(CodConexion, FechaCorteEL, FechaCorteWeb);
		}

		/// <summary>
		/// Cargar todas la peticiones para la consulta.
		/// </summary>
		public void CargarFiltro(string FechaIni, string FechaFin, string CodConexion, string Peticion) {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					IDbDataAdapter da = Motor.CrearDataAdapter(cm);
					// IntegracionServicios is a constant empty column, present only so the result
					// has that column.
					cm.CommandText = "Select CodPeticion,Peticion,Fecha,PeticionTipo,Estado,EstadoDescripcion,EstadoFecha,CodReporte,'' IntegracionServicios From Peticion_TH where CodConexion= "
						+ Motor.CrearParam(cm,"CodConexion",CodConexion);
					cm.CommandText += " AND peticiontipo <> 'ALE'"; // no mostrar alertas
					if (!Motor.Seguridad.EsSuperUsuario())
					{
						// Same visibility rule as LeerPeticion. Here the value is bound when the
						// parameter is created, and NombreParam reuses its placeholder.
						cm.CommandText += " AND (USUARIO = " + Motor.CrearParam(cm, "Usuario", Motor.Certificado.Usuario) +
							" OR (PETICIONTIPO = 'AFM' AND EXISTS (SELECT * FROM ACCIONOBJETO_VAH AO WHERE AO.OBJETO = 'PETICIONAFM' AND AO.PERMISO = 'E' AND AO.USUARIO = " + Motor.NombreParam("Usuario") + ")))";
					}
					if (Validar.EsFecha(FechaIni)){
						// Dates are compared after TruncDate, so a whole day matches. A FechaFin
						// of a given day still includes requests made late that day.
						cm.CommandText += " and " + Motor.Sql.TruncDate("Fecha") + " >= "	+ Motor.CrearParam(cm,"FechaIni",DbType.DateTime,0);
						Motor.ValorParam(cm,"FechaIni",FechaIni);
					}
					if (Validar.EsFecha(FechaFin)){ 
						cm.CommandText += " and " + Motor.Sql.TruncDate("Fecha") + " <= " + Motor.CrearParam(cm,"FechaFin",DbType.DateTime,0);
						Motor.ValorParam(cm,"FechaFin",FechaFin);
					}
					// A numeric filter is treated as an exact CodPeticion; any other text is split
					// by DividirParaLike into LIKE conditions on the name. An empty string adds no
					// filter.
					if(Peticion != "")
						if (Validar.EsNumero(Peticion))
							cm.CommandText += " and CodPeticion = " + Motor.CrearParam(cm,"CodPeticion",Peticion); 
						else
							cm.CommandText += " and " + Motor.Sql.DividirParaLike(Peticion,"Peticion",cm);
					cm.CommandText += " order by CodPeticion desc";
					Motor.CargarDatos(dsPeticion,da,"Peticion",true);
				}//using
			}//using
		}

		/// <summary>
		/// Cargar todas la peticiones para la consulta.
		/// </summary>
		public void CargarFiltro(string FechaIni, string FechaFin, string CodConexion, string Peticion, string Modulo) {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					IDbDataAdapter da = Motor.CrearDataAdapter(cm);
					cm.CommandText = "Select CodPeticion,Peticion,Fecha,PeticionTipo,Estado,EstadoDescripcion,EstadoFecha From Peticion_TH where CodConexion="
						+ Motor.CrearParam(cm, "CodConexion", CodConexion);
					if (!Motor.Seguridad.EsSuperUsuario())
					{
						cm.CommandText += " AND (USUARIO = " + Motor.CrearParam(cm, "Usuario", Motor.Certificado.Usuario) +
							" OR (PETICIONTIPO = 'AFM' AND EXISTS (SELECT * FROM ACCIONOBJETO_VAH AO WHERE AO.OBJETO = 'PETICIONAFM' AND AO.PERMISO = 'E' AND AO.USUARIO = " + Motor.NombreParam("Usuario") + ")))";
					}
					if (Validar.EsFecha(FechaIni)){
						// This overload compares the raw Fecha without truncation, so a date-only
						// FechaFin bound as midnight leaves out requests made later that same day.
						cm.CommandText += " and Fecha>=" + Motor.CrearParam(cm,"FechaIni",DbType.DateTime,0);
						Motor.ValorParam(cm,"FechaIni",FechaIni);
					}
					if (Validar.EsFecha(FechaFin)) {
						cm.CommandText += " and Fecha<=" + Motor.CrearParam(cm,"FechaFin",DbType.DateTime,0);
						Motor.ValorParam(cm,"FechaFin",FechaFin);
					}
					if(Peticion != "") 
						cm.CommandText += " and " + Motor.Sql.DividirParaLike(Peticion,"Peticion",cm);
					// The Modulo filter is added only for a non-empty value.
					if(Modulo != "")
						cm.CommandText += " and Modulo= " + Motor.CrearParam(cm,"Modulo",Modulo);
					cm.CommandText += " order by CodPeticion desc";
					Motor.CargarDatos(dsPeticion,da,"Peticion",true);
				}//using
			}//using
		}


		/// <summary>
		/// Cargar todas la peticiones para la consulta.
		/// </summary>
		public void CargarFiltro(string FechaIni, string FechaFin) {
			IDbCommand cm;
			string and = " and ";
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					IDbDataAdapter da = Motor.CrearDataAdapter(cm);
					cm.CommandText = "Select CodPeticion,Peticion,Fecha,PeticionTipo,Estado,EstadoDescripcion,EstadoFecha From Peticion_TH where CodConexion ="
						+ Motor.CrearParam(cm, "CodConexion");
					// The connection code comes from the current certificate rather than from an
					// argument.
					Motor.ValorParam(cm, "CodConexion", Motor.Certificado.Entidad);

					if (!Motor.Seguridad.EsSuperUsuario())
					{
						cm.CommandText += and + "(USUARIO = " + Motor.CrearParam(cm, "Usuario") +
							" OR (PETICIONTIPO = 'AFM' AND EXISTS (SELECT * FROM ACCIONOBJETO_VAH AO WHERE AO.OBJETO = 'PETICIONAFM' AND AO.PERMISO = 'E' AND AO.USUARIO = " + Motor.NombreParam("Usuario") + ")))";
						Motor.ValorParam(cm, "Usuario", Motor.Certificado.Usuario);
						and = " and ";
					}
					if (Validar.EsFecha(FechaIni))
					{
						// The dates are converted with Fecha.ParseFecha and bound as DbType.Date,
						// unlike the other overloads, which bind the raw strings as DateTime.
						cm.CommandText += and + "Fecha>=" + Motor.CrearParam(cm, "FechaIni", DbType.Date, 0);
						Motor.ValorParam(cm, "FechaIni", Fecha.ParseFecha(FechaIni));
						and = " and ";
					}
					if (Validar.EsFecha(FechaFin))
					{
						cm.CommandText += and + "Fecha<=" + Motor.CrearParam(cm, "FechaFin", DbType.Date, 0);
						Motor.ValorParam(cm, "FechaFin", Fecha.ParseFecha(FechaFin));
					}

					cm.CommandText += " order by CodPeticion desc";
					Motor.CargarDatos(dsPeticion, da, "Peticion", true);
				}//using
			}//using
		}


		/// <summary>
		/// Cargar todas la peticiones para la consulta.
		/// </summary>
		public void CargarFiltro(string FechaIni, string FechaFin, string CodConexion, string Peticion, string Modulo, string Usuario) {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					IDbDataAdapter da = Motor.CrearDataAdapter(cm);
					cm.CommandText = "Select CodPeticion,Peticion,Fecha,PeticionTipo,Estado,EstadoDescripcion,EstadoFecha From Peticion_TH where CodConexion="
						+ Motor.CrearParam(cm, "CodConexion", CodConexion);
					if (!Motor.Seguridad.EsSuperUsuario())
					{
						cm.CommandText += " AND (USUARIO = " + Motor.CrearParam(cm, "Usuario", Motor.Certificado.Usuario) +
							" OR (PETICIONTIPO = 'AFM' AND EXISTS (SELECT * FROM ACCIONOBJETO_VAH AO WHERE AO.OBJETO = 'PETICIONAFM' AND AO.PERMISO = 'E' AND AO.USUARIO = " + Motor.NombreParam("Usuario") + ")))";
					}
					if (Validar.EsFecha(FechaIni)){
						cm.CommandText += " and Fecha>=" + Motor.CrearParam(cm,"FechaIni",DbType.DateTime,0);
						Motor.ValorParam(cm,"FechaIni",FechaIni);
					}
					if (Validar.EsFecha(FechaFin)) {
						cm.CommandText += " and Fecha<=" + Motor.CrearParam(cm,"FechaFin",DbType.DateTime,0);
						Motor.ValorParam(cm,"FechaFin",FechaFin);
					}
					if(Peticion != "")
						cm.CommandText += " and " + Motor.Sql.DividirParaLike(Peticion,"Peticion",cm);
					if(Modulo != "")
						cm.CommandText += " and Modulo=" + Motor.CrearParam(cm,"Modulo",Modulo);
					if(Usuario != "")
						cm.CommandText += " and Usuario  = " + Motor.CrearParam(cm, "Usuario1", Usuario);
					cm.CommandText += " order by CodPeticion desc";
					Motor.CargarDatos(dsPeticion,da,"Peticion",true);
				}//using
			}//using
		}

		/// <summary>
		/// Cargar por numero de referencia
		/// </summary>
		public void CargarFiltroPorReferencia(string CodConexion, string sNumReferencia) {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn) {
				cm = Motor.CrearCommand(cnn);
				using (cm) {
					IDbDataAdapter da = Motor.CrearDataAdapter(cm);
					// ConvChar converts the employee code and the reference to text before
					// comparing, because Usuario and sNumReferencia are compared as strings.
					cm.CommandText = @"Select P.CodPeticion, P.Peticion, P.Fecha, P.PeticionTipo, P.Estado, P.EstadoDescripcion, P.EstadoFecha, P.Referencia, E.Empleado
                                  From Peticion_TH P
                                  LEFT JOIN EMPLEADO_VIPP E ON " + Motor.Sql.ConvChar("E.CODEMPLEADO") + @" = P.Usuario
                                  WHERE P.CodConexion=" + Motor.CrearParam(cm, "CodConexion", CodConexion) + " AND " + Motor.Sql.ConvChar("P.Referencia") + " = " + Motor.CrearParam(cm, "Referencia", sNumReferencia);
					cm.CommandText += " order by CodPeticion desc";
					Motor.CargarDatos(dsPeticion, da, "Peticion", true);
				}//using
			}//using
		}

		/// <summary>
		/// Cargar por numero de petición y referencia
		/// </summary>
		public void CargarFiltroPorReferenciaYPeticion(string CodConexion, string sNumReferencia, string sCodPeticion)
        {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					IDbDataAdapter da = Motor.CrearDataAdapter(cm);
					// Adds an exact CodPeticion match to the reference filter, so at most the rows
					// of that one request are loaded.
					cm.CommandText = @"Select P.CodPeticion, P.Peticion, P.Fecha, P.PeticionTipo, P.Estado, P.EstadoDescripcion, P.EstadoFecha, P.Referencia, E.Empleado
                                  From Peticion_TH P
                                  LEFT JOIN EMPLEADO_VIPP E ON " + Motor.Sql.ConvChar("E.CODEMPLEADO") + @" = P.Usuario
                                  WHERE P.CodConexion=" + Motor.CrearParam(cm, "CodConexion", CodConexion) + 
								                          " AND " + Motor.Sql.ConvChar("P.Referencia") + " = " + Motor.CrearParam(cm, "Referencia", sNumReferencia) +
								                          " AND CodPeticion = " + Motor.CrearParam(cm, "CodPeticion", sCodPeticion);
					
					Motor.CargarDatos(dsPeticion, da, "Peticion", true);
				}//using
			}//using
		}
		/// <summary>
		/// Cargar la petición indicada para la consulta.
		/// </summary>
		public void CargarFiltro(long codPeticion)
        {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					IDbDataAdapter da = Motor.CrearDataAdapter(cm);
					// Loads a single request into the same "Peticion" table the list views use, so
					// DataSourceFiltro then shows only that request.
					cm.CommandText = "Select CodPeticion,Peticion,Fecha,PeticionTipo,Estado,EstadoDescripcion,EstadoFecha From Peticion_TH where CodPeticion ="
						+ Motor.CrearParam(cm,"CodPeticion");
					Motor.ValorParam(cm,"CodPeticion",codPeticion);
					cm.CommandText += " order by CodPeticion desc";
					Motor.CargarDatos(dsPeticion,da,"Peticion",true);
				}//using
			}//using
		}



		/// <summary>
		/// Busca en la bd una petición y los datos la se guardan en el dataset.
		/// </summary>
		public void Seleccionar(long codPeticion, bool auditoriaConsulta)
		{
			// The query runs for every provider except SqlClient while Motor reports an active
			// transaction; in that case dsPeticion keeps its previous contents.
			if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || !Motor.TransaccionActiva)
			{
				IDbCommand cm;
				IDbConnection cnn = Motor.CrearConnection();
				using (cnn)
				{
					cm = Motor.CrearCommand(cnn);
					using (cm)
					{
						IDbDataAdapter da = Motor.CrearDataAdapter(cm);
						cm.CommandText = "Select CodPeticion,Peticion,Fecha,PeticionTipo,Estado,EstadoDescripcion,EstadoFecha From Peticion_TH where CodPeticion ="
							+ Motor.CrearParam(cm, "CodPeticion");
						Motor.ValorParam(cm, "CodPeticion", codPeticion);
						Motor.CargarDatos(dsPeticion, da, "Peticion", false);
					}//using
				}//using
			}
		}

		public DataTable Seleccionar(string CodReporte)
		{
			using (IDbCommand cm = Motor.CrearCommand(Motor.CrearConnection()))
			{
				// The string argument is bound to CODPETICION, so the lookup is by request code,
				// and the rows come back as a new DataTable instead of going into dsPeticion.
				cm.CommandText = "SELECT CODPETICION,PETICION,FECHA,PETICIONTIPO,ESTADO,ESTADODESCRIPCION,ESTADOFECHA FROM PETICION_TH WHERE CODPETICION =" + Motor.CrearParam(cm, "CODPETICION", CodReporte);
				return Motor.CargarDatos(cm);
			}
		}


		public string ValidaPeticion(decimal CodPeticion)
		{
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					IDbDataAdapter da = Motor.CrearDataAdapter(cm);
					string sVPeticion = "";
					// Returns the request name, or "" as the default given to LeerEscalar when the
					// code does not exist.
					cm.CommandText = "Select Peticion From Peticion_th where CodPeticion=" + Motor.CrearParam(cm, "CodPeticion", (CodPeticion));
					sVPeticion = (string)Motor.LeerEscalar(cm, "");
					return sVPeticion;
				}
			}

		}






		/// <summary>
		/// Busca en la tabla PeticionArchivo todos los registros segun el CodPeticion
		/// </summary>
		public long CargarPeticionArchivo(long CodPeticion)
		{

			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					IDbDataAdapter da = Motor.CrearDataAdapter(cm);

					cm.CommandText = "Select CodPeticion,TipoArchivo,Formato From PeticionArchivo_th where CodPeticion=" + 
						Motor.CrearParam(cm,"CodPeticion") ;
					Motor.ValorParam(cm,"CodPeticion",CodPeticion);
					cm.CommandText += " order by CodPeticion";
					// Fills the PeticionArchivoDs table and returns how many file rows the request
					// has; 0 means no file has been stored.
					Motor.CargarDatos(dsPeticion.PeticionArchivoDs,cm);
					return dsPeticion.PeticionArchivoDs.Rows.Count;
				}//using
			}//using
		}

		/// <summary>
		/// Retorna el datasource del listado de peticiones.
		/// </summary>
		public DataTable DataSourceFiltro {
			// Exposes whatever the last loader or Seleccionar put in the "Peticion" table.
			get { return dsPeticion.Tables["Peticion"]; }
		}

		public DataTable DataSourcePeticionArchivo {
			// Exposes the table looked up by the name "PeticionArchivoDs" in the dataset.
			get { return dsPeticion.Tables["PeticionArchivoDs"]; }
		}

		/// <summary>
		/// Peticiones que se toman para ser procesadas.
		/// </summary>
		public string ListaIniciales(int Max,string TipoIn){
			string Lista = "";
			int Cont = 0;
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			cm = Motor.CrearCommand(cnn);
			// TipoIn is inserted as raw SQL list text, so the caller passes already quoted values
			// such as 'A','B'. Only requests in state 'I' are listed, oldest Fecha first.
			cm.CommandText = "Select CodPeticion From Peticion_TH where Estado='I' And PeticionTipo in(" + TipoIn + ") order by Fecha asc";
			cnn.Open();
			IDataReader rs = Motor.CrearDataReader(cm);
			while(rs.Read()){
				Lista = Lista + rs.GetValue(0).ToString() + ",";
				Cont ++;
				// The counter is checked after an id is added. With Max 2 and waiting ids 15, 16
				// and 20 the result is "15,16", and a Max of 0 or less still returns one id when
				// any row exists.
				if(Cont >= Max)
					break;
			}//Fin del while
			rs.Close();
			cnn.Close();
			if(Lista.Length > 0)
				Lista = Lista.Substring(0,Lista.Length -1);
			return Lista;
		}

		/// <summary>
		/// Designar la petición para que no las tome otro proceso.
		/// </summary>
		public void Reservar(string ListaPeticiones,string Propietario){
			// An empty list returns early, since "in()" would not be valid SQL.
			if(ListaPeticiones == "")
				return ;
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// Only rows still in state 'I' are changed, so a request taken by another
					// process since ListaIniciales keeps its owner. Propietario is inserted as a
					// quoted literal through Motor.Sql.Cadena.
					cm.CommandText = "Update Peticion_TH set Estado='R',Propietario=" + Motor.Sql.Cadena(Propietario)
						+ " where Estado='I' and CodPeticion in(" + ListaPeticiones + ")";
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}//Fin de Reservar

		public void ActualizarFechaIni(long CodPeticion)
        {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// Stamps the processing start time from the database clock, separate from the
					// creation Fecha.
					cm.CommandText = "Update Peticion_TH set FechaIni=" + Motor.Sql.Now() + " where CodPeticion =" + Motor.CrearParam(cm,"CodPeticion",CodPeticion);
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}//Fin de ActualizarFechaIni


		/// <summary>
		/// Peticiones designadas a un propietario determinado.
		/// </summary>
		public string ListaReservados(int Max,string TipoIn,string Propietario){
			string Lista="";
			int Cont = 0;
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			cm = Motor.CrearCommand(cnn);
			// Lists the requests reserved as 'R' by this Propietario, oldest first, capped at Max
			// with the same counting as ListaIniciales.
			cm.CommandText = "Select CodPeticion,PeticionTipo,Usuario,USUARIOIP From Peticion_TH where Estado='R' and Propietario=" +
                Motor.Sql.Cadena(Propietario) + " order by Fecha asc";
			cnn.Open();
			IDataReader rs = Motor.CrearDataReader(cm);
			while(rs.Read()){
				// Each entry is code, type and user joined by "-", and entries are separated by
				// ","; for example "15-AFM-100,16-AFM-101".
				Lista = Lista + rs.GetValue(0).ToString() + "-" + rs.GetString(1) + "-" + rs.GetString(2) + ",";
				Cont ++;
				if(Cont >= Max){
					break;
				}
			}//Fin del while
			rs.Close();
			cnn.Close();
			if(Lista.Length > 0)
				Lista = Lista.Substring(0,Lista.Length -1);
			return Lista;
		}

		/// <summary>
		/// Código de la conexión.
		/// </summary>
		public string CodConexion(long CodPeticion)
        {
			// The numeric code is concatenated into the condition text; "" is the default when the
			// request does not exist.
			return Motor.LeerEscalar("CodConexion","Peticion_TH","CodPeticion=" + CodPeticion,"").ToString();
		}


		/// <summary>
		/// Lee desde la BD de seguridad.
		/// </summary>
		public void InfoConexion(string CodConexion){
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn){
				cnn.Open();
				cm = Motor.CrearCommand(cnn);
				using (cm){
					// Reads the connection string and database credentials for a CodConexion into
					// the public fields, which the caller reads after this returns.
					cm.CommandText = "Select CadenaConexion,UsuarioBD,ClaveBD from Conexion_TH where CodConexion=" + Motor.CrearParam(cm, "CodConexion");
					Motor.ValorParam(cm,"CodConexion",CodConexion);
					using (IDataReader rs = Motor.CrearDataReader(cm)){
						if(rs.Read()){
							ConexionBD = rs.GetString(0);
							UsuarioBD = rs.GetString(1);
							ClaveBD = rs.GetString(2);
						}else{
							ConexionBD = "";
							UsuarioBD = "";
							ClaveBD = "";
						}
					}
				}//using
			}//using
		}//Fin de InfoConexion

		/// <summary>
		/// Resuelve el nombre de un estado de petición
		/// </summary>
		public string ResolverNombreEstadoPeticion(enumPeticionEstado Estado)
        {
			// Same first-letter rule used when states are written, so callers can build the stored
			// code for comparisons.
			return Enum.GetName(typeof(enumPeticionEstado), Estado).Substring(0, 1);
		}

		public bool EsPeticionParcialDeReporteConsolidado(long codPeticion)
        {
			decimal Cantidad;
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// Counts detail rows that link this request, through CodPeticionConexion, to a
					// mass-report run whose report has EsConsolidado = 'S'. Any match makes it
					// part of a consolidated report.
					cm.CommandText = @"SELECT COUNT(1) 
                        FROM ReporteMasivoEjecucionDet_TH
                        INNER JOIN ReporteMasivoEjecucion_TH ON ReporteMasivoEjecucion_TH.CODREPORTEMASIVOEJECUCION = ReporteMasivoEjecucionDet_TH.CODREPORTEMASIVOEJECUCION
                        INNER JOIN ReporteMasivo_TH ON ReporteMasivo_TH.CodReporteMasivo = ReporteMasivoEjecucion_TH.CodReporteMasivo
                        WHERE ReporteMasivo_TH.EsConsolidado = 'S' AND
                              CodPeticionConexion = " + Motor.CrearParam(cm, "CodPeticionConexion");
					Motor.ValorParam(cm, "CodPeticionConexion", codPeticion);
					Cantidad = decimal.Parse(Motor.LeerEscalar(cm).ToString());
				}//using
			}//using
			return (Cantidad != 0);
		}

		public void InsertarPeticionEL(long Peticion,string NumDocumento)
		{
			IDbCommand cm;

			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// Links a request to a document number in PETICIONREP_TTL and audits the pair
					// as plain text.
					cm.CommandText = @"INSERT INTO PETICIONREP_TTL (CodPeticion, NumDocumento) VALUES (
						" + Motor.CrearParam(cm, "CodPeticion", Peticion) + @", 
						" + Motor.CrearParam(cm, "NumDocumento", NumDocumento) + " )";
					Motor.EjecutarNoQuery(cm);
					string Datos = String.Format("CodPeticion={0}, NumDocumento={1}",
												  Peticion, NumDocumento);
					Motor.Auditoria.Pista("HG", "PeticionRep", "I", Datos);
				}//using
			}//using
		}

		public void ActualizarCodigoConexion(long CodPeticion, string CodConexion)
		{
			IDbCommand cm;

			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// Moves the request to another connection code; the purge and filter methods
					// select by CodConexion, so this changes which entity sees it.
					cm.CommandText = @"Update Peticion_TH set CODCONEXION = " + Motor.CrearParam(cm, "CodConexion", CodConexion) + " where CodPeticion = " + Motor.CrearParam(cm, "CodPeticion", CodPeticion);
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}

		/// <summary>
		/// Actualiza el tipo de petición.
		/// </summary>
		public void ActualizarPeticionTipo(decimal CodPeticion, string PeticionTipo)
		{
			IDbCommand cm;

			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// The code is a decimal here, unlike most methods of this class, which take a
					// long.
					cm.CommandText = @"Update Peticion_TH set PeticionTipo = " + Motor.CrearParam(cm, "PeticionTipo", PeticionTipo) + " where CodPeticion = " + Motor.CrearParam(cm, "CodPeticion", CodPeticion);
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}

		/// <summary>
		/// Obtiene el CodReporte de una petición
		/// </summary>
		public string ObtenerCodReporte(long codPeticion){
			using(IDbCommand cm = Motor.CrearCommand(Motor.CrearConnection()))
            {
				// Returns CodReporte as text, or "" as the default when the request does not
				// exist, unlike the decimal CodReporte method.
				cm.CommandText = @"Select CodReporte from Peticion_TH where CodPeticion = " + Motor.CrearParam(cm, "CodPeticion", codPeticion);
				return Motor.LeerEscalar(cm, "").ToString();
			}
		}

		public Modelo.SecuenciaPeticion_MH ObtenerSecuenciaPeticion(string codReporte){
			IDbCommand cm;
			IDataReader dr;
			Modelo.SecuenciaPeticion_MH sp = new Modelo.SecuenciaPeticion_MH();

			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
            {
				cnn.Open();
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// The value is bound when the parameter is created; the following ValorParam
					// binds it again under the same name.
					cm.CommandText = @"Select Secuencia, CodPeticion, Mes from SecuenciaPeticion_TH where CodReporte=" + Motor.CrearParam(cm, "CodReporte", codReporte);
					Motor.ValorParam(cm, "CodReporte", codReporte);
					using (dr = Motor.CrearDataReader(cm))
	                {
						if (dr.Read()){
							sp.SECUENCIA = dr.GetString(0);
							sp.CODPETICION = dr.GetDecimal(1);
							sp.MES = dr.GetString(2);
							// decimal.Parse means a codReporte that is not numeric throws here,
							// whether or not a row was found.
							sp.CODREPORTE = decimal.Parse(codReporte);
						}else{
							// With no stored row a default object is returned: Secuencia "1",
							// CodPeticion 0 and the current month as two digits, for example "03"
							// in March.
							sp.SECUENCIA = "1";
							sp.CODPETICION = 0;
							sp.CODREPORTE = decimal.Parse(codReporte);
							sp.MES = DateTime.Now.ToString("MM");
						}
					}//using
				}//using
			}
			return sp;
		}

		public void ActualizarSecuenciaPeticion(Modelo.SecuenciaPeticion_MH secuenciaPeticion){
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
			{
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// Updates the row keyed by CODREPORTE; if none exists nothing changes, and
					// InsertarSecuenciaPeticion is the call that creates it.
					cm.CommandText = @"Update SecuenciaPeticion_TH set Secuencia = " + Motor.CrearParam(cm, "Secuencia", secuenciaPeticion.SECUENCIA) + 
						", CodPeticion = " + Motor.CrearParam(cm, "CodPeticion", secuenciaPeticion.CODPETICION) + 
						", Mes = " + Motor.CrearParam(cm, "Mes", secuenciaPeticion.MES) +
						" where CodReporte = " + Motor.CrearParam(cm, "CodReporte", secuenciaPeticion.CODREPORTE);
					
					Motor.EjecutarNoQuery(cm);
				}//using
			}//using
		}

		public void InsertarSecuenciaPeticion(Modelo.SecuenciaPeticion_MH secuenciaPeticion) {
			IDbCommand cm;
			IDbConnection cnn = Motor.CrearConnection();
			using (cnn)
            {
				cm = Motor.CrearCommand(cnn);
				using (cm)
				{
					// Creates the sequence row for a report; it writes the same four fields that
					// ActualizarSecuenciaPeticion later updates.
					cm.CommandText = "Insert into SecuenciaPeticion_TH (CodReporte, Secuencia, CodPeticion, Mes) values (" +
						Motor.CrearParam(cm, "CodReporte", secuenciaPeticion.CODREPORTE) + "," +
						Motor.CrearParam(cm, "Secuencia", secuenciaPeticion.SECUENCIA) + "," +
						Motor.CrearParam(cm, "CodPeticion", secuenciaPeticion.CODPETICION) + "," +
						Motor.CrearParam(cm, "Mes", secuenciaPeticion.MES) + ")";

					Motor.EjecutarNoQuery(cm);
				}
			}
		}

	}
}
