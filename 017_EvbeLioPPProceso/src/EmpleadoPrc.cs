/*
 * Validates, normalizes and stores employee records. Records come either from a delimited import
 * row through Procesar or from direct calls to Insertar and Actualizar. Procesar splits the row
 * using the separator given in a serialized ParamProcesar, checks each field against the structure
 * XML, pads the fields to 36, works out the employee code and hands everything to the first
 * Insertar overload. Every Insertar and Actualizar runs ValidaFormulario first and then
 * InicializarVariablesOpcionales, which writes the instance fields oNombre2 through
 * oGeneroEmpleado that the bdEmpleado call right after it reads. Because those fields are instance
 * state, calls on one instance must not interleave. The remaining methods handle the SSO flag, age
 * and password checks, the welcome mail and pensioner lookup lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EvbeLio.FM.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using ClasesGeneralesBD = EvbeLio.PP.BD.ClasesGeneralesBD;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Process-layer class over EmpleadoBD. It also implements IArchivoImportacion, so file imports
    /// feed it one row at a time through Procesar.
    /// </summary>
    public class EmpleadoPrc : BasePrc, IArchivoImportacion
	{
		#region Miembros

		/// <summary>
		/// Created in the constructor and disposed in Dispose. SeleccionarModelo and
		/// ActualizarCorreo do not use it; each of them opens and disposes its own EmpleadoBD.
		/// </summary>
		private EmpleadoBD bdEmpleado;
		/// <summary>
		/// Assigned a new SeguridadBD on every GenerarUsuarioLDAP call, so it holds whatever
		/// instance that call created last.
		/// </summary>
		private SeguridadBD oSeguridad;
		/// <summary>
		/// Used only by Procesar, through ValidarxEstrucXML2. Every other check in the class calls
		/// static Validar methods.
		/// </summary>
		private Validar Herramientas;

        /// <summary>
        /// Field keys passed to UtilHGBD.EsObligatorio. When the key reports true, ValidaFormulario
        /// treats the matching field as required instead of optional.
        /// </summary>
        private const string sFechaExpDocumento            = "PPFechaExpDoc";
        private const string sNivelEducacion               = "PPNivelEdu";
        private const string sMovil                        = "PPMovil";
        private const string sGeneroEmpleado               = "PPGeneroEmp";
        private const string sCodEtniaEmpleado             = "PPEtniaEmp";
        private const string sCodProfesion                 = "PPProfesion";
        /// <summary>
        /// The value 28 serves three purposes here: the minimum field count of an import row, the
        /// index of the expedition-date column in broken2, and the security configuration key that
        /// GenerarUsuarioLDAP reads.
        /// </summary>
        public const Int32 C_GENERAR_USUARIOS_LDAP = 28;

		/// <summary>
		/// Normalized copies of the optional inputs, filled by InicializarVariablesOpcionales. Each
		/// holds the trimmed or copied value, or DBNull.Value when the input text is empty. The
		/// bdEmpleado call that follows passes these fields instead of the raw parameters, so they
		/// must be filled before that call.
		/// </summary>
		private object oNombre2;
		private object oApellido2;
		private object oTelefono;
		private object oCodAccesoGrupo;
		private object oCodNivelEducacion;
		private object oClave;
		private object oEMail;
		private object oEMailPersonal;
		private object oLibreta;
		private object oLibretaClase;
		private object oDistrito;
		private object oMovil;
		private object oFechaExpDocumento;
		private object oCodTipoDiscapacidad;
		private object oCodProfesion;
		private object oCodEtnia;
		private object oGeneroEmpleado;

        /// <summary>
        /// Set only in GenerarUsuarioLDAP's catch block, as an HTML fragment that starts with a
        /// line break. Nothing in this class clears it, so once set it keeps the message for the
        /// life of the instance.
        /// </summary>
        public String sMensajeLdap = "";
        #endregion

        #region Constructor
        /// <summary>
        /// The base class receives the same Motor, which later supplies the transactions,
        /// configuration reads and sequences used by this class.
        /// </summary>
        public EmpleadoPrc(Motor MotorBD) : base(MotorBD)
		{
			bdEmpleado   = new EmpleadoBD(MotorBD);
			Herramientas = new Validar();
        }
        #endregion


        /// <summary>
        /// bdEmpleado is disposed only on the explicit dispose path. The reference is cleared on
        /// both paths before base.Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdEmpleado.Dispose();
            }
            bdEmpleado = null;

            base.Dispose(disposing);

        }

        #region IArchivoImportacion Members

        /// <summary>
        /// PamamXML deserializes into a ParamProcesar carrying Registro, Separador, EstructuraXML,
        /// Accion and Opciones. Only action "I" with bit 1 set in Opciones stores anything. Every
        /// other action returns once the field-count checks have passed.
        /// </summary>
        public void Procesar(String PamamXML, Boolean FlagTransaccion)
        { 
           String Dato             = String.Empty;
           Object[] broken;
           Object[] broken2 ;
           String Glosa            = "";
           int indice              = 0;
           int indice2             = 0;
		
           // A row whose entire content is the character reference for code 0 is rejected
           // outright. A row that only ends with that reference has it stripped before
           // deserialization.
           if (PamamXML.Contains("<Registro>&#x0;</Registro>"))
	            throw new ApplicationException("Linea Vacia, No se tiene en cuenta");
            if (PamamXML.Contains("&#x0;</Registro>"))
	            PamamXML = PamamXML.Replace("&#x0;</Registro>", "</Registro>");

            var oParametros = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
           
            // char.Parse needs Separador to be exactly one character; anything else makes it throw
            // FormatException before any field is checked.
            broken = oParametros.Registro.Split(char.Parse(oParametros.Separador));  
            broken2 = new object[broken.Length];
            // An upper bound of 0 means Split returned a single piece. That happens when the
            // separator never appears, so the row is reported as badly structured.
            indice = broken.GetUpperBound(0);
            if (indice == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            var oXmlEstructura = new XmlDocument();
            oXmlEstructura.LoadXml(oParametros.EstructuraXML);
            var oTabla = oXmlEstructura.GetElementsByTagName("Estructura")[0];
            var oColumnas = oTabla.SelectNodes("Columna");  
            var oUtilHgBdPrc = new UtilHGBD(Motor);

            // The mandatory flag for the expedition date is read here, before the field-count
            // checks below.
            var bFechaExpDocumento = oUtilHgBdPrc.EsObligatorio(sFechaExpDocumento);

            // The 28-field minimum applies to every row, whatever the flag says. For example, a
            // 27-field row fails here with "Numero de Campos Requeridos'28' Numero de Campos del
            // Registro '27'".
            if (broken.Length < C_GENERAR_USUARIOS_LDAP)
                throw new ApplicationException($"Numero de Campos Requeridos'{C_GENERAR_USUARIOS_LDAP}' Numero de Campos del Registro '{broken.Length}'");

            if (bFechaExpDocumento)
            {
                if (broken.Length < C_GENERAR_USUARIOS_LDAP)
                    throw new ApplicationException($"Numero de Campos Requeridos'{C_GENERAR_USUARIOS_LDAP}' Numero de Campos del Registro '{broken.Length}'");
            }
            else if (!bFechaExpDocumento)
            {
                if (broken.Length < 27)
                    throw new ApplicationException($"Numero de Campos Requeridos'{27}' Numero de Campos del Registro '{broken.Length}'");
            }

            switch (oParametros.Accion)
            {
                // Bit 1 of Opciones gates the insert. With Opciones 3, 3 & 1 = 1 and the row is
                // processed; with Opciones 2, the result is 0 and the switch breaks without doing
                // anything.
                case "I":  
                    if ((oParametros.Opciones & 1) == 1) 
                    {   
                        // The transaction opens before any validation. Insertar commits it once
                        // the insert and LDAP step succeed; an exception in between leaves it
                        // uncommitted.
                        Motor.BeginTransaction();     
                        
                        // Each raw field is sent with its position to ValidarxEstrucXML2, together
                        // with the structure XML. The value it returns, not the raw text, is
                        // stored in broken2 and used from this point on.
                        for (indice2 = 0; indice2 < broken.Length; indice2++)
                        {
                      
                            broken2[indice2] = Herramientas.ValidarxEstrucXML2(oParametros.EstructuraXML, indice2, broken[indice2].ToString(), "");

                        }

                        // Columns 28 to 35 are optional as well. A row with fewer than 36 fields is
                        // padded with DBNull up to column 35.
                        if (broken2.Length < 36)
                        {
                            // Example: a 30-field row keeps indices 0–29 and gets DBNull at
                            // indices 30–35, so the fixed indices read below always exist.
                            var tamanoOriginal = broken2.Length;
                            Array.Resize(ref broken2, 36);
                            for (var i = tamanoOriginal; i < broken2.Length; i++)
                                broken2[i] = DBNull.Value;
                        }

                        // A row of exactly 28 fields leaves codEmpleado null. With 29 fields,
                        // index 29 exists only because of the padding above, so the code read
                        // there is DBNull.
                        object codEmpleado = null;

                        if (broken.Length > C_GENERAR_USUARIOS_LDAP)
                            codEmpleado = broken2[29];

                        // Column 0 is the document number. It is also passed as UsuarioLDAP in the
                        // Insertar call below.
                        object numeroDocumento = broken2[0];

                        // Configuration 1140 defaults to "S" when it is not set. Together with
                        // configuration 6526 it decides where the employee code comes from.
                        string registraduriaMasiva = Motor.LeerConfiguracion(1140, "S");

                        // SI LA REGISTRADURIA MASIVA ESTA HABILITADA, EL CODIGO DE EMPLEADO NO ES NECESARIO
                        if (registraduriaMasiva.Equals("S"))
                        {
                            // When 1140 is "S", a missing or blank code is replaced by the
                            // document number. For example, document "1012345678" becomes employee
                            // code 1012345678.
                            if (codEmpleado == null || string.IsNullOrWhiteSpace(codEmpleado.ToString()))
                                codEmpleado = numeroDocumento;
                        }
                        else if (registraduriaMasiva.Equals("N") && Motor.LeerConfiguracion(6526, "N") == "N")
                        {
                            // When 1140 and 6526 are both "N", a blank code is a hard error that
                            // names column 29.
                            if (codEmpleado == null || string.IsNullOrWhiteSpace(codEmpleado.ToString()))
                                throw new ApplicationException($"Error de Datos, Columna:'{29}', Nombre Campo Requerido:'{"CodEmpleado"}' sin Valor, CodEmpleado={codEmpleado} ");
                        }

					
						// When 6526 is "S" and 1140 is "N", a row of more than 28 fields with an
						// empty code takes the next value of sequence EMPLEADO_TPP. The length
						// test runs first, so a 28-field row never calls ToString on the null
						// code.
						if(Motor.LeerConfiguracion(6526, "N") == "S" && registraduriaMasiva.Equals("N")) {
                            if(broken.Length > C_GENERAR_USUARIOS_LDAP && codEmpleado.ToString() == "")
                                codEmpleado = Motor.ValorSecuencia("EMPLEADO_TPP").ToString();
                        }
						
                        object pFondoTransporte;
                        // Column 30 is passed as CabezaDeHogar. A value of "S" stamps the current
                        // time, which is passed as FechaCabezaDeFamilia.
                        if (broken2[30].ToString() == "S")
                            pFondoTransporte = DateTime.Now;
                        else
                            pFondoTransporte = DBNull.Value;

                        // A non-empty column 32, passed as codTipoDiscapacidad, stamps the current
                        // time into the FechaTipoDiscapacidad argument.
                        object pseudoNumIdentificacion = DBNull.Value;
                        if (broken.Length > 32)
                        {
                            if (broken2[32].ToString() != "")
                            {
                                pseudoNumIdentificacion = DateTime.Now;
                            }
                        }
                        else
                        {
                            // For rows of 32 fields or fewer, the array grows by four more slots
                            // and indices 32–35 are set to DBNull again.
                            Array.Resize(ref broken2, broken2.Length + 4);
                            broken2[32] = DBNull.Value;
                            broken2[33] = DBNull.Value;
                            broken2[34] = DBNull.Value;
                            broken2[35] = DBNull.Value;
                        }

                        object pFechaDatosPlanos;
                        // A non-empty column 31, passed as CodGeneroEmpleado, stamps the current
                        // time into the FechaGenero argument.
                        if (broken2[31].ToString() != "")
                            pFechaDatosPlanos = DateTime.Now;
                        else
                            pFechaDatosPlanos = DBNull.Value;
                        // Column 13 is parsed with the current culture and sent back as a short
                        // date string. Column 28 becomes FechaExpDocumento, or DBNull when it is
                        // blank. FechaCambio is DBNull, FechaInsercion is the current time, Activo
                        // and Cambiar are "S", and Origen is "6".
                        Insertar(codEmpleado, broken2[1], broken2[2], broken2[3], broken2[4], broken2[5], broken2[6], broken2[7], broken2[8], broken2[9], broken2[10], broken2[11],
                        numeroDocumento, broken2[12], DateTime.Parse(broken2[13].ToString()).ToShortDateString(), broken2[14], broken2[15], broken2[16], broken2[17], broken2[18], broken2[19], broken2[20],
                        DBNull.Value, DateTime.Now, broken2[21], broken2[22], broken2[23], broken2[24], broken2[25], broken2[26], "S", "S", broken2[0],
                        "6", broken2[27], !string.IsNullOrWhiteSpace(broken2[C_GENERAR_USUARIOS_LDAP].ToString()) ? broken2[C_GENERAR_USUARIOS_LDAP] : DBNull.Value,
                        broken2[30].ToString(), broken2[31], broken2[32], broken2[33], broken2[34], broken2[35], pFondoTransporte, pseudoNumIdentificacion, pFechaDatosPlanos);

						// Insertar normally commits already, so this only commits a transaction
						// that is still active.
						if ((Motor.TransaccionActiva))
						Motor.CommitTransaction();

                        // SI LA REGISTRADURIA MASIVIA ESTA ACTIVADA SE PROCEDE A EJECUTAR
                        var registraduriaActivoM = Motor.LeerConfiguracion2("RNEC_MASIVO", "N") == "S";

                        // When RNEC_MASIVO is "S", an individual lookup runs for the document
                        // number after the commit. Its result is not used here. An exception from
                        // it still propagates, even though the employee row is already committed.
                        if (registraduriaActivoM)
                        {

                            using (var registraduriaServicioPrc = new RegistraduriaServicioPrc(Motor))
                            {
                                var resultadoRegistraduria = registraduriaServicioPrc.ConsultaRegistraduriaIndividual(numeroDocumento.ToString(), true);
                            }
                        }
                    }
                    else
                        break;
                    // "U", "D", "E" and any other action code fall through to breaks with no
                    // effect.
                    break;

                case "U":
                    
                        break;

                case "D":
                    
                        break;

                case "E":
                        break;
                default:
                        break;
            }  
        }


        /// <summary>
        /// Overload used by Procesar. It validates in insert mode, restricts CabezaDeHogar, builds
        /// the initial password from the document number, stores the row, creates the LDAP user,
        /// commits, and may send the welcome mail.
        /// </summary>
        public void Insertar(object CodEmpleado, object Nombre1, object Nombre2, object Apellido1, object Apellido2, object CodProfesion, object Direccion, object Telefono, object Sexo, object Libreta, 
				object Distrito, object CodEstadoCivil, object NumDocumento, object CodEstadoEmpleado, object FechaNacimiento, object CodCiudadNacimiento, object CodTipoDocumento, object LibretaClase, 
				object CodCiudadResidencia, object GrupoSanguineo, object CodCiudadExpedicion, object CodAccesoGrupo, object FechaCambio, object FechaInsercion, object CodPaisNacionalidad, 
				object EMail, object  EMailPersonal, object CodNivelEducacion, object CodEtnia, object Clave, object Activo, object Cambiar, object UsuarioLDAP, string Origen,
				object Movil, object FechaExpDocumento, string CabezaDeHogar, object CodGeneroEmpleado, object codTipoDiscapacidad, 
                object codSubTipoDiscapacidad, object Observacion, object FechaDiscapacidad, object FechaCabezaDeFamilia, object FechaTipoDiscapacidad, object FechaGenero)
		{

            ValidaFormulario("I", CodEmpleado, Nombre1, Nombre2, Apellido1, Apellido2, CodProfesion, Direccion, Telefono, Sexo, Libreta, 
				    Distrito, CodEstadoCivil, NumDocumento, CodEstadoEmpleado, FechaNacimiento ,CodCiudadNacimiento, CodTipoDocumento, 
				    LibretaClase, CodCiudadResidencia, GrupoSanguineo, CodCiudadExpedicion, CodAccesoGrupo, FechaCambio, 
				    CodPaisNacionalidad, EMail, EMailPersonal, CodNivelEducacion, CodEtnia, Clave, Activo, Cambiar,
                    Movil, FechaExpDocumento, CodGeneroEmpleado);

            // A blank CabezaDeHogar is accepted. Any other value must be exactly "S" or "N".
            if (!string.IsNullOrWhiteSpace(CabezaDeHogar))
            {
                if (CabezaDeHogar != "S" && CabezaDeHogar != "N")
                {
                    throw new ApplicationException("Dato no valido para campo cabeza de hogar ");
                }
            }

            // The cast requires NumDocumento to be a string. Substring requires at least four
            // characters. The last four digits become the stored password; for example,
            // "1012345678" gives "5678", which InicializarVariablesOpcionales encrypts into
            // oClave.
            String Documento = (String)NumDocumento;
            InicializarVariablesOpcionales(Nombre2, Apellido2, Telefono, CodAccesoGrupo, 
				CodNivelEducacion, Documento.Substring(Documento.Length - 4, 4), EMail, EMailPersonal, Libreta, 
				LibretaClase, Distrito, Movil, FechaExpDocumento,
                CodProfesion, CodEtnia, CodGeneroEmpleado, "");

			// The pattern check runs on the Clave argument (column 26 on import), not on the
			// derived four digits. The rethrown message keeps only the text after the first ").";
			// if there is none, IndexOf returns -1 and the text is kept from its second character.
			if (Clave != System.DBNull.Value)
			{
				using(var oUtilHG = new UtilHGPrc(Motor))
				{
					try
					{
						oUtilHG.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "EMPLE", "CLAVE", "1"), Clave.ToString());
					}
					catch (Exception ex)
					{
						throw new ApplicationException(ex.Message.Substring(ex.Message.IndexOf(").") + 2));
					}
				}
			}

            // Names are trimmed on both ends, and codes are parsed with Decimal.Parse, so
            // non-numeric text throws FormatException. FechaInsercion must already be a DateTime
            // for the cast. CodDireccion and the last argument are passed as null.
            bdEmpleado.Insertar(Decimal.Parse(CodEmpleado.ToString ()), Nombre1.ToString().TrimEnd().TrimStart(), oNombre2,
				Apellido1.ToString().TrimEnd().TrimStart(), oApellido2, Decimal.Parse(oCodProfesion.ToString()), Direccion.ToString(),
				oTelefono, Sexo.ToString(), oLibreta , oDistrito , 
				Decimal.Parse(CodEstadoCivil.ToString()), NumDocumento.ToString(), Decimal.Parse(CodEstadoEmpleado.ToString()), DateTime.Parse(FechaNacimiento.ToString()), 
				Decimal.Parse(CodCiudadNacimiento.ToString()), Decimal.Parse(CodTipoDocumento.ToString()), oLibretaClase, 
				Decimal.Parse(CodCiudadResidencia.ToString()), GrupoSanguineo.ToString(), Decimal.Parse(CodCiudadExpedicion.ToString()), 
				oCodAccesoGrupo, FechaCambio, (DateTime) FechaInsercion, Decimal.Parse(CodPaisNacionalidad.ToString()), 
				oEMail, oEMailPersonal, oCodNivelEducacion, Decimal.Parse(oCodEtnia.ToString()),oClave, Activo.ToString(), Cambiar.ToString(), 
				UsuarioLDAP, Origen, oMovil, oFechaExpDocumento, CabezaDeHogar, 
                null, Decimal.Parse(oGeneroEmpleado.ToString()), codSubTipoDiscapacidad, Observacion, FechaCabezaDeFamilia, FechaTipoDiscapacidad, FechaDiscapacidad, FechaGenero, codTipoDiscapacidad, null);

            // Runs after the row is stored. LDAP failures are caught inside and reported only
            // through sMensajeLdap, so they never stop the insert.
            GenerarUsuarioLDAP(Decimal.Parse(CodEmpleado.ToString()), Nombre1.ToString(), oNombre2, Apellido1.ToString(), oApellido2, Sexo.ToString(), NumDocumento.ToString(),
                Decimal.Parse(CodTipoDocumento.ToString()));

            // Commits the transaction opened by Procesar, when one is active, before the mail is
            // attempted.
            if (Motor.TransaccionActiva)
			    Motor.CommitTransaction();

            // Mail goes out only when CodEstadoEmpleado is "1" and an email exists; DBNull
            // converts to "" and counts as blank. The name is built as surname first, and blank
            // parts keep their spaces. For example, Apellido1 "Pérez" and Nombre1 "Ana", with
            // nothing else, give "Pérez  Ana ".
            if (CodEstadoEmpleado.ToString().Equals("1") && !string.IsNullOrWhiteSpace(oEMail.ToString()))
                ProcesarEnvioCorreo(decimal.Parse(CodEmpleado.ToString()), oEMail.ToString(), true, Apellido1.ToString() + " " + (!string.IsNullOrWhiteSpace(oApellido2.ToString()) ? oApellido2.ToString() : string.Empty) + " " + Nombre1.ToString() + " " + (!string.IsNullOrWhiteSpace(oNombre2.ToString()) ? oNombre2.ToString() : string.Empty));
		}

        /// <summary>
        /// Overload for direct callers. It does not check CabezaDeHogar and encrypts the Clave as
        /// given. Passing validarClave false skips the pattern check. It reads configuration 6500
        /// and passes CodDireccion through. It does not commit and does not send mail.
        /// </summary>
        public void Insertar(object CodEmpleado, object Nombre1, object Nombre2, object Apellido1, object Apellido2, object CodProfesion, object Direccion, object Telefono, object Sexo, object Libreta,
                object Distrito, object CodEstadoCivil, object NumDocumento, object CodEstadoEmpleado, object FechaNacimiento, object CodCiudadNacimiento, object CodTipoDocumento, object LibretaClase,
                object CodCiudadResidencia, object GrupoSanguineo, object CodCiudadExpedicion, object CodAccesoGrupo, object FechaCambio, object FechaInsercion, object CodPaisNacionalidad,
                object EMail, object EMailPersonal, object CodNivelEducacion, object CodEtnia, object Clave, object Activo, object Cambiar, object UsuarioLDAP, string Origen,
                object Movil, object FechaExpDocumento, string CabezaDeHogar, object CodDireccion, object CodGeneroEmpleado, 
                object codSubtipoDiscapacidad, object Observacion, object FechaCabezaDeFamilia, object FechaTipoDiscapacidad, object FechaDiscapacidad, object FechaGenero, Boolean validarClave = true, string codTipoDiscapacidad = "",
                string EmpleadoExiste = "")
        {

            ValidaFormulario("I", CodEmpleado, Nombre1, Nombre2, Apellido1, Apellido2, CodProfesion, Direccion, Telefono, Sexo, Libreta,
                    Distrito, CodEstadoCivil, NumDocumento, CodEstadoEmpleado, FechaNacimiento, CodCiudadNacimiento, CodTipoDocumento,
                    LibretaClase, CodCiudadResidencia, GrupoSanguineo, CodCiudadExpedicion, CodAccesoGrupo, FechaCambio,
                    CodPaisNacionalidad, EMail, EMailPersonal, CodNivelEducacion, CodEtnia, Clave, Activo, Cambiar,
                    Movil, FechaExpDocumento, CodGeneroEmpleado);

            InicializarVariablesOpcionales(Nombre2, Apellido2, Telefono, CodAccesoGrupo,
                CodNivelEducacion, Clave, EMail, EMailPersonal, Libreta,
                LibretaClase, Distrito, Movil, FechaExpDocumento,
                CodProfesion, CodEtnia, CodGeneroEmpleado, codTipoDiscapacidad);

            if (validarClave && Clave != System.DBNull.Value)
            {
                using (var oUtilHG = new UtilHGPrc(Motor))
                {
                    try
                    {
                        oUtilHG.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "EMPLE", "CLAVE", "1"), Clave.ToString());
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException(ex.Message.Substring(ex.Message.IndexOf(").") + 2));
                    }
                }
            }

			// Configuration 6500 set to "S" sends "S" as the last argument of bdEmpleado.Insertar.
			// Any other value sends "N".
			string pCrearRepresentante = "N";			
			if (Motor.LeerConfiguracion(6500, "N") == "S")
			{				
					pCrearRepresentante = "S";		
			}
			
            bdEmpleado.Insertar(Decimal.Parse(CodEmpleado.ToString()), Nombre1.ToString().TrimEnd().TrimStart(), oNombre2,
                Apellido1.ToString().TrimEnd().TrimStart(), oApellido2, Decimal.Parse(oCodProfesion.ToString()), Direccion.ToString(),
                oTelefono, Sexo.ToString(), oLibreta, oDistrito,
                Decimal.Parse(CodEstadoCivil.ToString()), NumDocumento.ToString(), Decimal.Parse(CodEstadoEmpleado.ToString()), DateTime.Parse(FechaNacimiento.ToString()),
                Decimal.Parse(CodCiudadNacimiento.ToString()), Decimal.Parse(CodTipoDocumento.ToString()), oLibretaClase,
                Decimal.Parse(CodCiudadResidencia.ToString()), GrupoSanguineo.ToString(), Decimal.Parse(CodCiudadExpedicion.ToString()),
                oCodAccesoGrupo, FechaCambio, (DateTime)FechaInsercion, Decimal.Parse(CodPaisNacionalidad.ToString()),
                oEMail, oEMailPersonal, oCodNivelEducacion, Decimal.Parse(oCodEtnia.ToString()), oClave, Activo.ToString(), Cambiar.ToString(),
                UsuarioLDAP, Origen, oMovil, oFechaExpDocumento, CabezaDeHogar, 
                CodDireccion, Decimal.Parse(oGeneroEmpleado.ToString()), codSubtipoDiscapacidad, Observacion, FechaCabezaDeFamilia, FechaTipoDiscapacidad, FechaDiscapacidad, FechaGenero, oCodTipoDiscapacidad, pCrearRepresentante);


            // LDAP creation follows the insert here as well. A failure only sets sMensajeLdap.
            GenerarUsuarioLDAP(Decimal.Parse(CodEmpleado.ToString()), Nombre1.ToString(), oNombre2, Apellido1.ToString(), oApellido2, Sexo.ToString(), NumDocumento.ToString(),
                Decimal.Parse(CodTipoDocumento.ToString()));
        }

        /// <summary>
        /// Update path. ValidaFormulario runs in mode "U", which skips the two duplicate checks.
        /// After the update, the employee may be moved to the permanent staff (planta) when the
        /// configuration and the pensioner data allow it.
        /// </summary>
        public void Actualizar(object CodEmpleado, object Nombre1, object Nombre2, object Apellido1, object Apellido2, object CodProfesion, object Direccion, object Telefono, object Sexo, object Libreta,
				object Distrito, object CodEstadoCivil, object NumDocumento, object CodEstadoEmpleado, object FechaNacimiento, object CodCiudadNacimiento, object CodTipoDocumento, object LibretaClase,
				object CodCiudadResidencia, object GrupoSanguineo, object CodCiudadExpedicion, object CodAccesoGrupo, object FechaCambio, object CodPaisNacionalidad,
                object EMail, object EMailPersonal, object CodNivelEducacion, object CodEtnia, object Clave, object Activo, object Cambiar,
                object Movil, object FechaExpDocumento, string CabezaDeHogar, object CodGeneroEmpleado, 
                object codSubtipoDiscapacidad, object Observacion, object FechaCabezaDeFamilia, object FechaTipoDiscapacidad, object FechaDiscapacidad, object FechaGenero, string codTipoDiscapacidad = "")
        {
            ValidaFormulario("U", CodEmpleado, Nombre1, Nombre2, Apellido1, Apellido2, CodProfesion, Direccion, Telefono, Sexo, Libreta,
				    Distrito, CodEstadoCivil, NumDocumento, CodEstadoEmpleado, FechaNacimiento, CodCiudadNacimiento, CodTipoDocumento,
				    LibretaClase, CodCiudadResidencia, GrupoSanguineo, CodCiudadExpedicion, CodAccesoGrupo, FechaCambio,
				    CodPaisNacionalidad, EMail, EMailPersonal, CodNivelEducacion, CodEtnia, Clave, Activo, Cambiar,
                    Movil, FechaExpDocumento, CodGeneroEmpleado);
				
				// Fills the shared o* fields that the bdEmpleado.Actualizar call below reads.
				InicializarVariablesOpcionales(Nombre2, Apellido2, Telefono, CodAccesoGrupo, 
					CodNivelEducacion, Clave, EMail, EMailPersonal, Libreta, 
					LibretaClase, Distrito, Movil, FechaExpDocumento, 
					CodProfesion, CodEtnia, CodGeneroEmpleado, codTipoDiscapacidad);

            // Uses the same password-pattern check and message trimming as the insert paths, and
            // only runs when Clave is not DBNull.
            if (Clave != System.DBNull.Value)
            {
                using (var oUtilHG = new UtilHGPrc(Motor))
                {
                    try
                    {
                        oUtilHG.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "EMPLE", "CLAVE", "1"), Clave.ToString());
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException(ex.Message.Substring(ex.Message.IndexOf(").") + 2));
                    }
                }
            }

            // Mirrors the insert mapping, minus the insertion date, the password, UsuarioLDAP and
            // Origen.
            bdEmpleado.Actualizar(Decimal.Parse(CodEmpleado.ToString()), Nombre1.ToString().TrimEnd().TrimStart(), oNombre2,
                Apellido1.ToString().TrimEnd().TrimStart(), oApellido2, Decimal.Parse(oCodProfesion.ToString()), Direccion.ToString(),
                oTelefono, Sexo.ToString(), oLibreta, oDistrito,
                Decimal.Parse(CodEstadoCivil.ToString()), NumDocumento.ToString(), Decimal.Parse(CodEstadoEmpleado.ToString()), DateTime.Parse(FechaNacimiento.ToString()),
                Decimal.Parse(CodCiudadNacimiento.ToString()), Decimal.Parse(CodTipoDocumento.ToString()), oLibretaClase,
                Decimal.Parse(CodCiudadResidencia.ToString()), GrupoSanguineo.ToString(), Decimal.Parse(CodCiudadExpedicion.ToString()),
                oCodAccesoGrupo, FechaCambio, Decimal.Parse(CodPaisNacionalidad.ToString()),
                oEMail, oEMailPersonal, oCodNivelEducacion, Decimal.Parse(oCodEtnia.ToString()),
                Activo.ToString(), Cambiar.ToString(), oMovil, oFechaExpDocumento, CabezaDeHogar,
                Decimal.Parse(oGeneroEmpleado.ToString()), codSubtipoDiscapacidad, Observacion, FechaCabezaDeFamilia, FechaTipoDiscapacidad, FechaDiscapacidad, FechaGenero, oCodTipoDiscapacidad);

            // SI ES PENSIONADO
            var esPensionado = true;
            // esPensionado starts true, so with 6425 off only 6380 decides. With 6425 set to "S",
            // it stays true only when a pensioner record exists and its CODPENSIONADOTIPO is 1.
            if (Motor.LeerConfiguracion(6425, "N") == "S")
            {
                using (var pensionadoPrc = new PensionadoPrc(Motor))                
                {
                    var datosPensionado = pensionadoPrc.SeleccionarPensionadoxCdEmpleado(Decimal.Parse(CodEmpleado.ToString()));
                    esPensionado = datosPensionado != null ? datosPensionado.CODPENSIONADOTIPO == 1 : false;

                }
            }

            // // AUTO-PASADO A PLANTA DE GALBEDEX
            // if pasarPlanta esta activo y la ultima vinculacion es de un pensionado.
            if (Motor.LeerConfiguracion(6380, "N") == "S" & esPensionado)
            {
                // Starts as an empty model. It is replaced below by the employee's latest link,
                // when one is found.
                EvbeLio.PP.Modelo.VinculacionDet_MPP vinculacion = new EvbeLio.PP.Modelo.VinculacionDet_MPP();
                decimal codEmpleado = decimal.Parse(CodEmpleado.ToString());
                string esPensionadoJubilacionMarcado = "0";
                using (var vinculacionBD = new VinculacionDetBD(Motor))
                {
                    // Links with a null FECHAINI are excluded. The remaining links are ordered by
                    // FECHAINI, and the last one, the most recent, is kept.
                    List<VinculacionDet_MPP> vinculacionList = vinculacionBD.SeleccionarModeloPorCodEmpleado(codEmpleado);
                    if (vinculacionList != null && vinculacionList.Any())
                    {
                        vinculacion = vinculacionList
                            .Where(x => x.CODEMPLEADO == codEmpleado && x.FECHAINI != null)
                            .OrderBy(x => x.FECHAINI)
                            .LastOrDefault();

                        // The result is "1" only when the scheme of the latest link is listed
                        // under alias IXDEDOR_DESQU; with no links the default "0" stays and nothing
                        // is moved.
                        esPensionadoJubilacionMarcado = Motor.LeerEscalar(
                            $"SELECT {Motor.Sql.ConvNumber("1")} FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'IXDEDOR_DESQU' AND CODENTRADA = {Motor.Sql.Numero(vinculacion.CODESQUEMA)}"
                            , "0").ToString();
                    }
                }
                // The planta change is built only when the alias lookup returned "1". It copies
                // the link's number, change code and labour situation, using 0 when the link is
                // null, and starts at the current time.
                if (esPensionadoJubilacionMarcado == "1")
                {
                    NovedadPlanta novedadPlanta = new NovedadPlanta
                    {
                        CodEmpleado = codEmpleado,
                        NumVinculacion = vinculacion != null ? vinculacion.NUMVINCULACION : 0,
                        CodVinculacionNovedad = vinculacion != null ? vinculacion.CODVINCULACIONNOVEDAD : 0,
                        CodSituacionLaboral = vinculacion != null ? vinculacion.CODSITUACIONLABORAL : 0,
                        FechaIni = DateTime.Now,
                    };

                    // The change goes through NovedadGalbedexPrc, so its own rules and side
                    // effects apply to this update.
                    using (var novedadGalbedexPrc = new NovedadGalbedexPrc(Motor))
                    {
                        novedadGalbedexPrc.ProcesarNovedadPlanta(novedadPlanta, false, 0, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the SSO value only when the employee's SSO flag reads exactly "S". Any other
        /// value leaves the stored data unchanged.
        /// </summary>
        public void Actualizar(object CodEmpleado, String UrlSsO)
        {

            String sActivoEmpleadoSso = bdEmpleado.ActivoEmpleadoSSO(Decimal.Parse(CodEmpleado.ToString()));
            if(sActivoEmpleadoSso.Equals("S"))
            {
                // ACTUALIZACION DEL VALOR SSO
                bdEmpleado.ActualizarSSO(Decimal.Parse(CodEmpleado.ToString()), UrlSsO);
            }
        }

        /// <summary>
        /// Returns true only for the exact string "S".
        /// </summary>
        public Boolean ValidarEmpleadoSSO(Decimal CodEmpleado)
        {
            String sActivoEmpleadoSso = bdEmpleado.ActivoEmpleadoSSO(CodEmpleado);
            if (sActivoEmpleadoSso.Equals("S"))
            {
                return true;
            }
            else return false;
        }

		/// <summary>
		/// Delegates straight to the data layer with no validation.
		/// </summary>
		public void Borrar(Decimal CodEmpleado)
		{
			bdEmpleado.Borrar(CodEmpleado);
		}

        /// <summary>
        /// Counts only completed years. The minimum comes from configuration 129, which defaults to
        /// 18. For example, someone aged 17 years and 11 months gives iAnos 17, which is below 18,
        /// so the call throws.
        /// </summary>
        public void ValidarEdad(DateTime FechaNacimiento)
        {
            var iAnos = 0;
            var iMeses = 0;
            var iDias = 0;
            using (new ClasesGeneralesBD(Motor))
            {
                // DiferenciaAMD fills years, months and days through its ref parameters. Only the
                // year count is checked.
                Fecha.DiferenciaAMD(FechaNacimiento, DateTime.Now, ref iAnos, ref iMeses, ref iDias);
                if (iAnos < int.Parse(Motor.LeerConfiguracion(129, "18")))
                    throw new ApplicationException("El funcionario no tiene la Edad minima configurada");
            }
        }
        
		/// <summary>
		/// Runs only when security configuration 28 is "S". The directory user is created with
		/// DBNull for login, state and email, and the returned id is written back against the
		/// employee code. Any exception is logged and turned into sMensajeLdap, never rethrown.
		/// </summary>
		public void GenerarUsuarioLDAP(Decimal CodEmpleado, string Nombre1, object Nombre2, string Apellido1, object Apellido2, string Sexo, string NumDocumento, decimal CodTipoDocumento)
		{
			string IdLdap = "";
            oSeguridad = new SeguridadBD(Motor);

            if (oSeguridad.LeerConfiguracionSeguridad(C_GENERAR_USUARIOS_LDAP, "N").Equals("S"))
			{
				try
				{
					using (var usuarioPrc = new CargarUsuarioLdapPrc(Motor))
					{
						IdLdap = usuarioPrc.NuevoUsuarioLDAP(Nombre1, Nombre2, Apellido1, Apellido2, // nombres y apellidos
                                                             Motor.Certificado.Entidad.ToString(), // entidad
                                                             DBNull.Value, // login
                                                             Sexo, // genero
                                                             DBNull.Value, // estado
                                                             NumDocumento, // numero de documento
                                                             DBNull.Value, // correo electronico
                                                             CodTipoDocumento); // codigo tipo de documento

						usuarioPrc.ActualizaIdLdap(IdLdap, CodEmpleado.ToString());
					}
				}
				catch (Exception ex)
				{
                    UtilHG.EventoCatch(ex);
                    sMensajeLdap = "<br>No se pudo anexar funcionario al Directorio General de Usuarios";
				}
			}
		}
		
		#endregion

		#region Validar
		/// <summary>
		/// Checks run in a fixed order, and the first failure throws an ApplicationException with
		/// its Spanish message. Modo "I" adds the duplicate checks. The open ClasesGeneralesBD
		/// performs the existence lookups.
		/// </summary>
		public void ValidaFormulario(object Modo, object CodEmpleado, object Nombre1, object Nombre2, object Apellido1, 
			object Apellido2, object CodProfesion, object Direccion, object Telefono, object Sexo, object Libreta, 
			object Distrito, object CodEstadoCivil, object NumDocumento, object CodEstadoEmpleado, object FechaNacimiento, 
			object CodCiudadNacimiento, object CodTipoDocumento, object LibretaClase, object CodCiudadResidencia, object GrupoSanguineo, 
			object CodCiudadExpedicion, object CodAccesoGrupo, object FechaCambio, object CodPaisNacionalidad, object EMail, 
			object EMailPersonal, object CodNivelEducacion, object CodEtnia, object Clave, object Activo, object Cambiar, object Movil, object FechaExpDocumento, object CodGeneroEmpleado)
		
		{
			using (var oEmpleado = new ClasesGeneralesBD(Motor))
			{   
                // The code must be non-empty and numeric before its length and uniqueness are
                // checked.
                if (CodEmpleado.ToString() == "" || !Validar.EsNumero(CodEmpleado.ToString()))
                    throw new ApplicationException("El Código del Empleado no es válido");

                if (NumDocumento.ToString() == "" || !Validar.EsNumero(NumDocumento.ToString()))
                    throw new ApplicationException("El Documento del Empleado no es válido");

                if (NumDocumento.ToString() != "")
                {
                    // The document also has to match the "HG SOLO NUMEROS" pattern. Any exception
                    // from that check is replaced by the same generic message.
                    using (var oUtilHG = new UtilHGPrc(Motor))
                    {
                        try
                        {
                            oUtilHG.PatronValidar(UtilHGPrc.CrearCodClavePatron("HG", "SOLO", "NUMEROS", ""),
                                NumDocumento.ToString());
                        }
                        catch
                        {
                            throw new ApplicationException("El Documento del Empleado no es válido");
                        }
                    }
                }

                // An 11-digit code fails here even though it is numeric.
                if (CodEmpleado.ToString().Length > 10)
	                throw new ApplicationException("El Código del empleado supera la longitud permitida de 10.");

	            // Documents may have up to 15 characters; a 16-character document is rejected.
	            if (NumDocumento.ToString().Length > 15)
	                throw new ApplicationException("El Número de documento del empleado supera la longitud permitida de 15.");

                // Each of these flags is read from UtilHGBD on every call, so changing a setting
                // takes effect on the next validation.
                var utilHGBD = new UtilHGBD(Motor);
                var bFechaExpDocumento = utilHGBD.EsObligatorio(sFechaExpDocumento);
                var bNivelEducacion = utilHGBD.EsObligatorio(sNivelEducacion);
                var bMovil = utilHGBD.EsObligatorio(sMovil);
                var bProfesion = utilHGBD.EsObligatorio(sCodProfesion);
                var bEtnia = utilHGBD.EsObligatorio(sCodEtniaEmpleado);
                var bGenero = utilHGBD.EsObligatorio(sGeneroEmpleado);
               
                // Email is required in every mode, regardless of any flag, and must pass both
                // EsEmail and EsEmailBlanco.
                if (String.IsNullOrEmpty(EMail.ToString()))
	                throw new ApplicationException("Debe ingresar un email valido");
                if ( !Validar.EsEmail(EMail.ToString()) || !Validar.EsEmailBlanco(EMail.ToString()))
	                   throw new ApplicationException("Debe ingresar un email valido");
                
                if (string.IsNullOrWhiteSpace(Nombre1.ToString()))
	                throw new ApplicationException("Debe digitar el primer nombre del empleado");
                if (string.IsNullOrWhiteSpace(Apellido1.ToString()))
	                throw new ApplicationException("Debe digitar el primer apellido del empleado");
                
                if (CodCiudadExpedicion.ToString() == "" || !Validar.EsNumero(CodCiudadExpedicion.ToString()))
	                throw new ApplicationException("El Código del Lugar de Expedición no es válido");
                if (CodCiudadNacimiento.ToString() == "" || !Validar.EsNumero(CodCiudadNacimiento.ToString()))
	                throw new ApplicationException("El Código del Lugar de Nacimiento no es válido");
                if (FechaNacimiento.ToString() == "" || !Validar.EsFecha(FechaNacimiento.ToString()))
	                throw new ApplicationException("La Fecha de Nacimiento no es válida");
               
                // The birth date must lie strictly in the past. Today's date is rejected.
                if (DateTime.Parse(FechaNacimiento.ToString()) >= DateTime.Now)
	                throw new ApplicationException("La Fecha de Nacimiento no puede ser mayor o igual a la Fecha actual");
                
                if (Direccion.ToString() == "")
	                throw new ApplicationException("Debe ingresar la Dirección");
                
                if (CodCiudadResidencia.ToString() == "" || !Validar.EsNumero(CodCiudadResidencia.ToString()))
	                throw new ApplicationException("El Código del Lugar de Residencia no es válido");
                
                if (CodPaisNacionalidad.ToString() == "" || !Validar.EsNumero(CodPaisNacionalidad.ToString()))
	                throw new ApplicationException("El Código de la Nacionalidad no es válido");
                
                // The non-short-circuit & evaluates both sides, but a missing or non-numeric
                // profession only fails when the profession is mandatory. The ethnicity and gender
                // checks below follow the same rule.
                if ((CodProfesion.ToString() == "" || !Validar.EsNumero(CodProfesion.ToString())) & bProfesion)
	                throw new ApplicationException("El Código de la Profesión no es válido");
                
                // "Seleccionar" for gender and "0" for marital status are treated as "nothing
                // chosen".
                if (Sexo.ToString() == "Seleccionar")
	                throw new ApplicationException("Debe selecionar Genero");
                if (CodEstadoCivil.ToString() == "0")
	                throw new ApplicationException("Debe selecionar Un Estado Civil");

                if ((CodEtnia.ToString() == "" || !Validar.EsNumero(CodEtnia.ToString())) & bEtnia)
	                throw new ApplicationException("El Código de la Etnia no es válido");

                if ((CodGeneroEmpleado.ToString() == "" || !Validar.EsNumero(CodGeneroEmpleado.ToString())) & bGenero)
	                throw new ApplicationException("El Código de Género no es válido");

                // The code must be unique only on insert, and only when configuration 6526 is "N".
                // Document uniqueness is checked on every insert.
                if (Motor.LeerConfiguracion(6526, "N") == "N" && Modo.ToString() == "I" && !oEmpleado.ValidaNoExistaEmpleado(decimal.Parse(CodEmpleado.ToString())))
                    throw new ApplicationException("Ya existe un Empleado con el código " + CodEmpleado.ToString());
                if (Modo.ToString() == "I" && !oEmpleado.ValidaNoExistaEmpleado(NumDocumento.ToString()))
                    throw new ApplicationException("Ya existe un Empleado con el Número de Documento " + NumDocumento.ToString ());
                
                // Each lookup returns an empty string when the code does not exist, which triggers
                // the matching error.
                if (CodCiudadExpedicion.ToString() != "" && oEmpleado.ValidaCiudad(Decimal.Parse(CodCiudadExpedicion.ToString())) == "")
	                throw new ApplicationException("El Lugar de Expedición no existe");
                if (CodCiudadNacimiento.ToString() != "" && oEmpleado.ValidaCiudad(Decimal.Parse(CodCiudadNacimiento.ToString())) == "")
	                throw new ApplicationException("El Lugar de Nacimiento no existe");
                if (CodCiudadResidencia.ToString() != "" && oEmpleado.ValidaCiudad(Decimal.Parse(CodCiudadResidencia.ToString())) == "")
	                throw new ApplicationException("El Lugar de Residencia no existe");
                if (CodPaisNacionalidad.ToString() != "" && oEmpleado.ValidaNacionalidad(Decimal.Parse(CodPaisNacionalidad.ToString())) == "")
	                throw new ApplicationException("La Nacionalidad no existe");
                // Profession and ethnicity are checked for existence whenever they are numeric,
                // even when optional. Non-numeric optional values skip the lookup here;
                // InicializarVariablesOpcionales then replaces them with defaults.
                if (Validar.EsNumero(CodProfesion.ToString()) && oEmpleado.ValidaProfesion(Decimal.Parse(CodProfesion.ToString())) == "")
	                throw new ApplicationException("La Profesión no existe");
                if (Validar.EsNumero(CodEtnia.ToString()) && oEmpleado.ValidaEtnia(Decimal.Parse(CodEtnia.ToString())) == "")
	                throw new ApplicationException("La Etnia no existe");
                
                // EsNumero is evaluated first, so an empty type must fail EsNumero for the
                // emptiness clause to matter.
                if (!Validar.EsNumero(CodTipoDocumento.ToString()) || string.IsNullOrEmpty(CodTipoDocumento.ToString()))
	                throw new ApplicationException("El Tipo de Documento no es válido");
                if (GrupoSanguineo.ToString() == "")
	                throw new ApplicationException("El Grupo Sanguineo no es válido");

                // When education level is mandatory, it must be present, numeric and existing.
                // When optional, a blank value passes, but any value given must still be numeric
                // and exist.
                if (bNivelEducacion)
                {
                    if (string.IsNullOrWhiteSpace(CodNivelEducacion.ToString()))
                        throw new ApplicationException("El codigo de Nivel Educacion es un campo requerido");

                    if (!Validar.EsNumero(CodNivelEducacion.ToString()))
                        throw new ApplicationException("El codigo de Nivel Educacion no es válida");

                    if (!oEmpleado.ValidarNivelEducacion(Decimal.Parse(CodNivelEducacion.ToString())))
                        throw new ApplicationException("El codigo de Nivel Educacion no existe");
                }
                else if (!bNivelEducacion)
                {
                    if (!string.IsNullOrWhiteSpace(CodNivelEducacion.ToString()))
                    {
                        if (!Validar.EsNumero(CodNivelEducacion.ToString()))
                            throw new ApplicationException("El codigo de Nivel Educacion no es válida");

                        if (!oEmpleado.ValidarNivelEducacion(Decimal.Parse(CodNivelEducacion.ToString())))
                            throw new ApplicationException("El codigo de Nivel Educacion no existe");
                    }
                }

                // A DateTime value is compared directly, while text is first checked with EsFecha
                // and then parsed. In both cases the date must not be in the future and must be
                // strictly after the birth date.
                if (bFechaExpDocumento)
                {
                    if (string.IsNullOrWhiteSpace(FechaExpDocumento.ToString()))
                        throw new ApplicationException("La Fecha de Expedicion del documento es un campo requerido");

                    if (FechaExpDocumento.GetType() != typeof(DateTime))
                    {
                        if (!Validar.EsFecha(FechaExpDocumento.ToString()))
                            throw new ApplicationException("La Fecha de Expedicion del documento no es válida");
                        if (DateTime.Parse(FechaExpDocumento.ToString()) > DateTime.Now)
                            throw new ApplicationException("La Fecha de Expedicion no puede ser mayor a la Fecha actual");
                        if (DateTime.Parse(FechaExpDocumento.ToString()) <= DateTime.Parse(FechaNacimiento.ToString()))
                            throw new ApplicationException("La Fecha de Expedicion no puede ser menor o igual a la Fecha de Nacimiento");
                    }
                    else
                    {
                        if ((DateTime)FechaExpDocumento > DateTime.Now)
                            throw new ApplicationException("La Fecha de Expedicion no puede ser mayor a la Fecha actual");
                        if ((DateTime)FechaExpDocumento <= DateTime.Parse(FechaNacimiento.ToString()))
                            throw new ApplicationException("La Fecha de Expedicion no puede ser menor o igual a la Fecha de Nacimiento");
                    }
                }
                else if (!bFechaExpDocumento)
                {
                    // When the expedition date is optional, the same rules apply only to a
                    // non-blank value.
                    if (FechaExpDocumento.GetType() != typeof(DateTime) && !string.IsNullOrWhiteSpace(FechaExpDocumento.ToString()))
                    {
                        if (!Validar.EsFecha(FechaExpDocumento.ToString()) && !string.IsNullOrWhiteSpace(FechaExpDocumento.ToString()))
                            throw new ApplicationException("La Fecha de Expedicion del documento no es válida");
                        if (DateTime.Parse(FechaExpDocumento.ToString()) > DateTime.Now &&
                            !string.IsNullOrWhiteSpace(FechaExpDocumento.ToString()))
                            throw new ApplicationException("La Fecha de Expedicion no puede ser mayor a la Fecha actual");
                        if (DateTime.Parse(FechaExpDocumento.ToString()) <= DateTime.Parse(FechaNacimiento.ToString()) &&
                            !string.IsNullOrWhiteSpace(FechaExpDocumento.ToString()))
                            throw new ApplicationException("La Fecha de Expedicion no puede ser menor o igual a la Fecha de Nacimiento");
                    }
                    else if (!string.IsNullOrWhiteSpace(FechaExpDocumento.ToString()))
                    {
                        if ((DateTime)FechaExpDocumento > DateTime.Now)
                            throw new ApplicationException("La Fecha de Expedicion no puede ser mayor a la Fecha actual");
                        if ((DateTime)FechaExpDocumento <= DateTime.Parse(FechaNacimiento.ToString()))
                            throw new ApplicationException("La Fecha de Expedicion no puede ser menor o igual a la Fecha de Nacimiento");
                    }
                    
                }

                // A mandatory mobile must be non-blank and numeric. An optional one is rejected
                // only when it is non-blank and non-numeric.
                if (bMovil)
                {
                    if (string.IsNullOrWhiteSpace(Movil.ToString()))
                        throw new ApplicationException("El Movil es un campo requerido");

                    if (!Validar.EsNumero(Movil.ToString()))
                        throw new ApplicationException("El Movil no es válido");
                }
                else if (!bMovil)
                {
                    if (!Validar.EsNumero(Movil.ToString()) && !string.IsNullOrWhiteSpace(Movil.ToString()))
                        throw new ApplicationException("El Movil no es válido");
                }
                // Minimum age is checked last, after the birth date is already known to parse.
                ValidarEdad(DateTime.Parse(FechaNacimiento.ToString()));

                // Configuration 1157, when set, is an upper age limit compared by calendar year
                // only. With a limit of 60, a birth year 61 years before the current one is
                // rejected, while a birth year exactly 60 years back passes regardless of month.
                if (Motor.LeerConfiguracion(1157, "") != "")
                {
                    int limiteedadcontratacion = int.Parse(Motor.LeerConfiguracion(1157, ""));
                    DateTime fechabase = DateTime.Now.AddYears(-limiteedadcontratacion);
                    var fechanacimientoconvertida = Fecha.ParseFecha(FechaNacimiento.ToString());
                    if (fechanacimientoconvertida.Year < fechabase.Year)
                        throw new ApplicationException("Edad no permitida para la vinculación del empleado");
                }
            }
		}
        #endregion

        #region FuncionesBasicas
        /// <summary>
        /// Writes every o* field from the inputs, using DBNull.Value wherever the input's text is
        /// empty. The callers pass these fields, not the raw arguments, to the data layer.
        /// </summary>
        private void InicializarVariablesOpcionales(object Nombre2, object Apellido2, object Telefono, object CodAccesoGrupo, 
			object CodNivelEducacion, object Clave, object EMail, object EMailPersonal, object Libreta, object LibretaClase, object Distrito, object Movil, object FechaExpDocumento,
            object CodProfesion, object CodEtnia, object CodGeneroEmpleado, string pCodTipoDiscapacidad = "" )
        {
            // Datos Opcionales Secundarios
            if (Nombre2.ToString() != "")
                oNombre2 = Nombre2.ToString().TrimEnd().TrimStart();
            else
                oNombre2 = System.DBNull.Value;

            if (Apellido2.ToString() != "")
                oApellido2 = Apellido2.ToString().TrimEnd().TrimStart();
            else
                oApellido2 = System.DBNull.Value;

            if (Telefono.ToString() != "")
                oTelefono = Telefono;
            else
                oTelefono = System.DBNull.Value;

            if (CodAccesoGrupo.ToString() == "")
                oCodAccesoGrupo = System.DBNull.Value;
            else
                oCodAccesoGrupo = CodAccesoGrupo;

            if (CodNivelEducacion.ToString() == "")
                oCodNivelEducacion = System.DBNull.Value;
            else
                oCodNivelEducacion = CodNivelEducacion;

            // A non-empty password is stored only in encrypted form, through Motor.Seguridad.
            if (Clave.ToString() != "")
                oClave = Motor.Seguridad.Encriptar(Clave.ToString());
            else
                oClave = System.DBNull.Value;

            if (EMail.ToString() != "")
                oEMail = EMail;
            else
                oEMail = System.DBNull.Value;

            if (EMailPersonal.ToString() != "")
                oEMailPersonal = EMailPersonal;
            else
                oEMailPersonal = System.DBNull.Value;

            if (Libreta.ToString() != "")
                oLibreta = Libreta;
            else
                oLibreta = System.DBNull.Value;

            if (LibretaClase.ToString() != "")
                oLibretaClase = LibretaClase;
            else
                oLibretaClase = System.DBNull.Value;

            if (Distrito.ToString() != "")
                oDistrito = Distrito;
            else
                oDistrito = System.DBNull.Value;

            // Mobiles longer than 10 characters are cut to their first 10. For example,
            // "123456789012" becomes "1234567890".
            if (Movil.ToString() != "")
                oMovil = (Movil.ToString().Length > 10 ? Movil.ToString().Substring(0, 10) : Movil);
            else
                oMovil = System.DBNull.Value;
                
            // A DateTime keeps its type. Text that EsFecha accepts is kept as text. Anything else
            // becomes DBNull.
            if (FechaExpDocumento != null && FechaExpDocumento != System.DBNull.Value && FechaExpDocumento.GetType() == typeof(DateTime))
                oFechaExpDocumento = (DateTime)FechaExpDocumento;
            else if (FechaExpDocumento.ToString() != "" && Validar.EsFecha(FechaExpDocumento.ToString()))
                oFechaExpDocumento = FechaExpDocumento;
            else
                oFechaExpDocumento = System.DBNull.Value;

            // Any text that EsNumero rejects becomes DBNull. Accepted text is converted to
            // decimal.
            if (Validar.EsNumero(pCodTipoDiscapacidad))
                oCodTipoDiscapacidad = Convert.ToDecimal(pCodTipoDiscapacidad);
            else
                oCodTipoDiscapacidad = System.DBNull.Value;

            // Datos Opcionales Primerios
            oCodProfesion = Validar.EsNumero(CodProfesion.ToString()) ? CodProfesion : 0;

            // Non-numeric values fall back to 4 for ethnicity and 17 for gender, and to 0 for
            // profession on the line above. This keeps the Decimal.Parse calls in the callers from
            // failing.
            oCodEtnia = Validar.EsNumero(CodEtnia.ToString()) ? CodEtnia : 4;
            oGeneroEmpleado = Validar.EsNumero(CodGeneroEmpleado.ToString()) ? CodGeneroEmpleado : 17;
        }

        #endregion

        #region SeleccionarModelo
        /// <summary>
        /// Uses a separate EmpleadoBD that is disposed when the call returns, so bdEmpleado is
        /// never touched.
        /// </summary>
        public Empleado_MPP SeleccionarModelo(Decimal CodEmpleado)
        {
            using (var empleadoBD = new EmpleadoBD(Motor))
            {
                return empleadoBD.SeleccionarModelo(CodEmpleado);
            }
        }
        #endregion

        #region ValidarContraseñas

        /// <summary>
        /// Checks the given password against the user in the current certificate. Any non-empty
        /// string from ValidaClave is treated as a failure.
        /// </summary>
        public void ValidarContraseñas(string ContrasenaUsuario) 
        {
            string oBaseHGUsuarioAprobador;
            if (string.IsNullOrWhiteSpace(ContrasenaUsuario)) throw new ApplicationException("Contraseña usuario no válida.");
            
            oBaseHGUsuarioAprobador = Motor.Certificado.Usuario;
            var clave = Motor.Seguridad.ValidaClave(ref oBaseHGUsuarioAprobador, ContrasenaUsuario);

            if (!clave.Equals(string.Empty))  throw new ApplicationException("Clave de usuario incorrecta.");
        }

        #endregion

        #region ActualizarCorreo

        /// <summary>
        /// Passes the new address and the CambiaCorreo flag straight to the data layer through its
        /// own EmpleadoBD.
        /// </summary>
        public void ActualizarCorreo(Decimal CodEmpleado, String Email, Boolean CambiaCorreo)
        {
            using (var empleadoBD = new EmpleadoBD(Motor))
            {
                empleadoBD.ActualizarCorreo(CodEmpleado, Email, CambiaCorreo);
            }
        }
        #endregion
        
        #region ProcesarEnvioCorreo
        /// <summary>
        /// Builds the welcome mail around a password-change link from SolicitarCambioContrasena,
        /// requested with "A". Single sends go through EnviarCorreoEl. For mass sends,
        /// configuration 130 set to "S" queues the mail in CorreoBD under a global sequence id;
        /// otherwise EnviarCorreoImportacion sends it.
        /// </summary>
        public void ProcesarEnvioCorreo(Decimal CodEmpleado, String Email, Boolean esMasivo = false, string Nombre = "")
        {
            using (var oSolicitudClave = new SolicitudClavePrc(Motor))
            using (var CorreoPrc = new EVROLIN.HG.Proceso.CorreoPrc(Motor))
            {
                    string NombreEmpleado = string.Empty; 

                using(var oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    // Only a single send looks the name up by code. A mass send uses the Nombre
                    // passed in, which may be empty.
                    if (!esMasivo) 
                        NombreEmpleado = oClasesGeneralesBD.ValidaEmpleado(CodEmpleado);
                    else
                        NombreEmpleado = Nombre;
                }

                // The name is HTML-encoded because it is placed into the HTML body twice.
                NombreEmpleado = HttpUtility.HtmlEncode(NombreEmpleado);

                var krlSolicitarCambioContrasena = oSolicitudClave.SolicitarCambioContrasena(CodEmpleado, Motor.Certificado.Entidad, "A");
                // The link is inserted without encoding, both as the href and as the visible text.
                string Asuntomail = "<html><body><table><tr><td align=\"center\" style=\"font-family:'Segoe UI Semibold',sans-serif;font-size:17px;color:#707070\">Asignación de Clave</td></tr><tr><td style=\"padding-top:25px;font-family:'Segoe UI',sans-serif;font-size:14px;color:#2a2a2a\">BIENVENIDO, " + NombreEmpleado + "<br/><br/> Usted ha sido registrado en el Sistema de Información de Recursos Humanos HUMANO®. <br/>A continuación encontrará el link de acceso al portal de autoservicio Humano en Línea, el cual le solicitará registrar una contraseña de acceso a la aplicación.</td></tr><tr><td style=\"padding-top:25px;font-family:'Segoe UI',sans-serif;font-size:14px;color:#2a2a2a\">Por favor, ingresar al siguiente enlace <a href=\"" + krlSolicitarCambioContrasena + "\" target=\"_blank\">" + krlSolicitarCambioContrasena + "</a> </td></tr><tr><td style=\"padding-top:25px;font-family:'Segoe UI',sans-serif;font-size:14px;color:#2a2a2a\"><b>RECOMENDACIONES:</b> <br/><b>1.</b> Por su seguridad, cambie su contraseña periódicamente. <br/><b>2.</b> Recuerde cerrar su sesión en Humano en Línea cuando termine su actividad dentro del portal.<br/><b>3.</b> En caso de dudas o inquietudes comuníquese con el administrador.<br/><b>4.</b> La contraseña que se registre debe ser de 7 dígitos, incluir letras mayúsculas y minúsculas y al menos un número.<br/><br/>¡Gracias por utilizar Humano!<br/><br/>Este correo electrónico está dirigido a " + NombreEmpleado + " <br/><br/><br/></td></tr></table></body></html>";
                if (!esMasivo)
                    CorreoPrc.EnviarCorreoEl("A", Asuntomail, Email, CodEmpleado);
                else 
                {
                    if (Motor.LeerConfiguracion(130, "N") != "S")
                    {
                        CorreoPrc.EnviarCorreoImportacion("A", Asuntomail, Email, CodEmpleado);
                    }
                    else
                    {
                        
                            using (var oCorreoBD = new CorreoBD(Motor))
                            {
                                oCorreoBD.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), Email, "Humano en Línea: Asignación de Clave", Asuntomail, "H");
                            }
                    }
                }
                    
            } 
        }
        #endregion

        #region Consultar Datos

        /// <summary>
        /// Convert.ToDecimal throws on non-numeric text, so codEmpleado must be a number in string
        /// form.
        /// </summary>
        public string ObtenerNombreCompletoEmpleado(string codEmpleado)
        {
            var empleadoBD = new EmpleadoBD(Motor);
            return empleadoBD.ObtenerNombreEmpleadoCompleto(Convert.ToDecimal(codEmpleado));
        }

        #endregion

        #region Metodos Aventura

        /// <summary>
        /// Each beneficiary's display name joins the two names and two surnames with spaces. A null
        /// middle name or second surname becomes empty, which leaves a double space.
        /// </summary>
        public List<PensionadoBeneficiarioList> CargarBeneficiarioPensionados(string codEmpleado)
        {
            var empleadoBD = new EmpleadoBD(Motor);

            var nombreCompletoSeleccion = empleadoBD.CargarBeneficiarioPensionados(codEmpleado);

            var nombreCompleto = new List<PensionadoBeneficiarioList>();
            foreach (PensionadoBeneficiarios_MPP nombre in nombreCompletoSeleccion)
            {
                nombreCompleto.Add(new PensionadoBeneficiarioList()
                {
                    NombreCompleto = nombre.NOMBRE1 + " " + (nombre.NOMBRE2 != null? nombre.NOMBRE2: "") + " " + nombre.APELLIDO1 + " " + (nombre.APELLIDO2 != null ? nombre.APELLIDO2: ""),
                    NumBeneficiario = nombre.NUMBENEFICIARIO
                });
            }

            return nombreCompleto;
        }

        /// <summary>
        /// Each payroll code is labelled through PensionadoNominaNombre, using the code's text
        /// form.
        /// </summary>
        public List<PensionadoNomina> CargarListaCodNominasPensionado(string codEmpleado)
        {
            var empleadoBD = new EmpleadoBD(Motor);

            var nominaselccionada = empleadoBD.CargarListaCodNominasPensionado(codEmpleado);

            var nominas = new List<PensionadoNomina>();
            foreach (var item in nominaselccionada)
            {
                nominas.Add(
                    new PensionadoNomina
                    {
                        CODNOMINA = item.CODNOMINA, 
                        DESCRIPCION = PensionadoNominaNombre(item.CODNOMINA.ToString())
                    }
                );
            }

            return nominas;
        }

        /// <summary>
        /// Each entry's PENSIONTIPO is rebuilt as "type ( resolution - formatted date - state )"
        /// for display.
        /// </summary>
        public List<PensionadoNumVinculacion> CargarListaCodNumvinculacionPensionado(string codEmpleado)
        {
            var empleadoBD = new EmpleadoBD(Motor);

            var numVinculacionseleccionada = empleadoBD.CargarListaCodNumvinculacionPensionado(codEmpleado);

            var numvinculacion = new List<PensionadoNumVinculacion>();
            foreach (PensionadoNumVinculacion vinculacion in numVinculacionseleccionada)
            {
                numvinculacion.Add(new PensionadoNumVinculacion()
                {
                    NUMVINCULACION = vinculacion.NUMVINCULACION,
                    PENSIONTIPO = vinculacion.PENSIONTIPO + " ( " + vinculacion.NUMERORESOLUCION + " - " + vinculacion.FECHARESOLUCION_FORMATO + " - " + vinculacion.ESTADO + " )"
                });
            }

            return numvinculacion;
        }

        /// <summary>
        /// Reads the month from characters 5–6 and the year from the first four. For example,
        /// "123405" becomes "123405 Mayo año 1234". A month outside "01"–"12" returns an empty
        /// string, and a code shorter than six characters makes Substring throw.
        /// </summary>
        private string PensionadoNominaNombre(string codNomina)
        {
            var mes = codNomina.Substring(4, 2);
            var anio = codNomina.Substring(0, 4);
            string strCodNomina = string.Empty;

            if (mes == "01")
            {
                strCodNomina = codNomina + " Enero año " + anio;
            }
            else if(mes == "02")
            {
                strCodNomina = codNomina + " Febrero año " + anio;
            }
            else if(mes == "03")
            {
                strCodNomina = codNomina + " Marzo año " + anio;
            }
            else if(mes == "04")
            {
                strCodNomina = codNomina + " Abril año " + anio;
            }
            else if(mes == "05")
            {
                strCodNomina = codNomina + " Mayo año " + anio;
            }
            else if(mes == "06")
            {
                strCodNomina = codNomina + " Junio año " + anio;
            }
            else if(mes == "07")
            {
                strCodNomina = codNomina + " Julio año " + anio;
            }
            else if (mes == "08")
            {
                strCodNomina = codNomina + " Agosto año " + anio;
            }
            else if (mes == "09")
            {
                strCodNomina = codNomina + " Septiembre año " + anio;
            }
            else if (mes == "10")
            {
                strCodNomina = codNomina + " Octubre año " + anio;
            }
            else if (mes == "11")
            {
                strCodNomina = codNomina + " Noviembre año " + anio;
            }
            else if (mes == "12")
            {
                strCodNomina = codNomina + " Diciembre año " + anio;
            }

            return strCodNomina;
        }
        #endregion
    }
}
