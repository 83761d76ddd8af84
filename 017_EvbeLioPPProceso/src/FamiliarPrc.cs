using System;
using System.Data;
using System.Linq;
using System.Xml;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Business rules for an employee's relatives. Procesar implements IArchivoImportacion and
    /// handles one delimited file line per call. Insertar, Actualizar and the bulk-load methods use
    /// the FamiliarBD held for the object's lifetime.
    /// </summary>
    public class FamiliarPrc : BasePrc, IArchivoImportacion
    {
        private FamiliarBD _familiarBD = null;

        private Validar Herramientas;

        public FamiliarPrc(Motor MotorBD)
           : base(MotorBD)
        {
            // Created once per instance and shared by the insert, update and tax-dependent
            // methods. Dispose releases it.
            _familiarBD = new FamiliarBD(MotorBD);
            Herramientas = new Validar();
        }

        /// <summary>
        /// Funcinon que realizara la vlaidacion de la informacion entregadad por el usuario
        /// </summary>
        /// <param name="codEmpleado">Codigo del Empleado</param>
        /// <param name="numDoc">Numero de documento de identificacion</param>
        /// <param name="codTipoDocumento">Tip de documento de identificación</param>
        /// <param name="fechaNacimiento">Fecha de nacimiento</param>
        /// <param name="codParentesco">Codigo de parentesco</param>
        /// <param name="codCiudadNacimiento">codigo de la ciudad de nacimiento</param>
        /// <param name="grupoSanguineo">grupo sanguineo del familiar</param>
        /// <param name="codCiudadResidencia">codigo de la ciudad de residencia</param>
        /// <param name="nombre1">Primer Nombre</param>
        /// <param name="apellido1">Primer Apellido</param>
        /// <param name="CodConceptoUPC">Identificador de concepto de UPC</param>
        public void ValidarDatos(string codEmpleado, string numDoc, string codTipoDocumento, string fechaNacimiento, string codParentesco, string codCiudadNacimiento, string grupoSanguineo, string codCiudadResidencia, string nombre1, string apellido1, string CodConceptoUPC)
        {
            // Checks run in order and the first failure throws ApplicationException with its
            // message, so only one problem is reported per call. Each numeric check comes before
            // the matching Convert.ToDecimal and database lookup, so those only see values
            // Validar.EsNumero accepted.
            using (ClasesGeneralesBD clases = new ClasesGeneralesBD(base.Motor))
            {
                if (!Validar.EsNumero(codEmpleado))
                    throw new ApplicationException("El Código Empleado no es válido");

                // A null or empty answer from ValidaEmpleado is taken as an unregistered employee.
                if (String.IsNullOrEmpty(clases.ValidaEmpleado(Convert.ToDecimal(codEmpleado))))
                    throw new ApplicationException("El Empleado no esta registado");

                if (String.IsNullOrEmpty(numDoc))
                    throw new ApplicationException("El Número de Documento no es válido");

                if (!Validar.EsNumero(codTipoDocumento))
                    throw new ApplicationException("El Tipo de Documento no es válido");

                if (!Validar.EsFecha(fechaNacimiento))
                    throw new ApplicationException("La Fecha de Nacimiento no es válida");

                if (!Validar.EsNumero(codParentesco))
                    throw new ApplicationException("El Código de Parentesco no es válido");

                if (!Validar.EsNumero(codCiudadNacimiento))
                    throw new ApplicationException("El Código de la Ciudad de Nacimiento no es válido");

                if (String.IsNullOrEmpty(clases.ValidaCiudad(Convert.ToDecimal(codCiudadNacimiento))))
                    throw new ApplicationException("El Codigo de la Ciudad de Nacimiento no esta registado");

                if (String.IsNullOrEmpty(grupoSanguineo))
                    throw new ApplicationException("El Grupo Sanguineo no es válido");

                if (!Validar.EsNumero(codCiudadResidencia))
                    throw new ApplicationException("El Código de la Ciudad de Residencia no es válido");

                if (String.IsNullOrEmpty(clases.ValidaCiudad(Convert.ToDecimal(codCiudadResidencia))))
                    throw new ApplicationException("El Codigo de la Ciudad de Residencia no esta registado");

                if (String.IsNullOrEmpty(nombre1))
                    throw new ApplicationException("El Primer Nombre del Familiar no es válido");

                if (String.IsNullOrEmpty(apellido1))
                    throw new ApplicationException("El Primer Apellido del Familiar no es válido");

                // Only emptiness is checked here. A value of "0" passes and is written as empty by
                // Insertar and Actualizar.
                if (String.IsNullOrEmpty(CodConceptoUPC))
                    throw new ApplicationException("El Concepto UPC no es válido");
            }
        }

        /// <summary>
        /// Funcion que retornara si el familiar tiene o no hermanos
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado al que se ealizara la verificacion</param>
        /// <returns>Un valor booleano que indica su familiar tiene o no hermanos</returns>
        public bool TieneHermanos(decimal CodEmpleado)
        {
            // Each query method opens its own FamiliarBD and disposes it on return, apart from the
            // shared _familiarBD.
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                return familiarBD.TieneHermanos(CodEmpleado);
            }
        }

        /// <summary>
        /// Funcion que retornara la cantidad de familiares de un empleado
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado al que se ealizara la verificacion</param>
        /// <returns>Un valor entero que indica la cantidad de familiares del empleado</returns>
        public decimal CantidadNucleoFamiliar(decimal CodEmpleado)
        {
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                return familiarBD.CantidadNucleoFamiliar(CodEmpleado);
            }
        }

        /// <summary>
        /// Funcion que retornara la cantidad de familiares beneficiarios de un empleado
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado al que se ealizara la verificacion</param>
        /// <returns>Un valor entero que indica la cantidad de familiares beneficiarios del empleado</returns>
        public decimal CantidadNucleoFamiliarPrepagada(decimal CodEmpleado)
        {
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                return familiarBD.CantidadNucleoFamiliarPrepagada(CodEmpleado);
            }
        }

        /// <summary>
        /// Funcion que retornara la cantidad de hermanos del empleado
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado al que se ealizara la verificacion</param>
        /// <returns>Un valor numerico con la cantidad de hermanos</returns>
        public decimal TieneHermanosCantidad(decimal CodEmpleado)
        {
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                return familiarBD.TieneHermanosCantidad(CodEmpleado);
            }
        }

        public bool TieneHermanosBeneficiario(decimal CodEmpleado)
        {
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                return familiarBD.TieneHermanosBeneficio(CodEmpleado);
            }
        }

        /// <summary>
        /// Returns true when valor is NOT one of the ';'-separated entries, so callers throw on
        /// true. Matching is exact and case-sensitive: with "N;S", both "s" and " S" return true. A
        /// null valor also returns true, and a null list throws from Split.
        /// </summary>
        public bool ValidarValorEnArreglo(string valoresComparar, string valor)
        {
            var arreglo = valoresComparar.Split(';');
            return !arreglo.Contains(valor);
        }

        /// <summary>
        /// Realiza la insercion de un familiar por medio de los datos que recibe
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <param name="numDoc">Numero de documento de identificacion</param>
        /// <param name="codTipoDocumento">Tip de documento de identificación</param>
        /// <param name="fechaNacimiento">Fecha de nacimiento</param>
        /// <param name="subsidio">Subsidio familiar</param>
        /// <param name="dependencia">si es o no dependiente</param>
        /// <param name="codParentesco">Codigo de parentesco</param>
        /// <param name="codCiudadNacimiento">codigo de la ciudad de nacimiento</param>
        /// <param name="telefono">Telefono fijo o celular</param>
        /// <param name="direccion">Direccion de residencia del familiar</param>
        /// <param name="grupoSanguineo">Grupo sanguineo del familiar</param>
        /// <param name="codCiudadResidencia">codigo de la ciudad de residencia</param>
        /// <param name="email">Correo electronico</param>
        /// <param name="nombre1">Primer Nombre</param>
        /// <param name="nombre2">Segundo Nombre</param>
        /// <param name="apellido1">Primer Apellido</param>
        /// <param name="apellido2">Segundo Apellido</param>
        /// <param name="codConceptoUPC">Identificador de concepto de UPC</param>
        /// <param name="contactoEmergencia">Indica si el familiar es contacto de emergencia</param>
        /// <param name="Deptributario">Indica si el familiar es dependiente tributario</param>
        public void Insertar(string codEmpleado, string numDoc, string codTipoDocumento, string fechaNacimiento, string subsidio, string dependencia, string codParentesco, string codCiudadNacimiento, string telefono, string direccion, string grupoSanguineo, string codCiudadResidencia, string email, string nombre1, string nombre2, string apellido1, string apellido2, string codConceptoUPC, string contactoEmergencia, string Deptributario)
        {

            // Validation runs before the consecutive is read, so a rejected relative never takes a
            // number. subsidio, dependencia and Deptributario are not checked there. Below, a
            // non-numeric value in them throws FormatException from Convert.ToDecimal, and null
            // converts to 0.
            ValidarDatos(codEmpleado, numDoc, codTipoDocumento, fechaNacimiento, codParentesco, codCiudadNacimiento, grupoSanguineo, codCiudadResidencia, nombre1, apellido1, codConceptoUPC);

            // The new row takes the stored consecutive plus one: a stored 7 gives 8. When the
            // stored value is not numeric, numbering starts at 1.
            string consecutivo = this._familiarBD.RetornarConsecutivo(Convert.ToDecimal(codEmpleado));

            decimal consec = 1;

            if (Validar.EsNumero(consecutivo))
                consec = Convert.ToDecimal(consecutivo) + 1;

            // Blank or whitespace parts are dropped before joining, so no spaces are doubled.
            // Example: nombre1 "X", nombre2 " ", apellido1 "Y", apellido2 null gives "X Y".
            var nombreCompleto = string.Join(" ", new[] { nombre1, nombre2, apellido1, apellido2 }.Where(s => !string.IsNullOrWhiteSpace(s)));

            // A UPC concept of "0" is stored as empty. This form does not capture disability,
            // special condition, prepaid plan or tax-dependent dates, so those go as DBNull.Value,
            // with an empty string for the special condition. Only InsertarCargueMasivo fills
            // them.
            this._familiarBD.Insertar(Convert.ToDecimal(codEmpleado), consec, numDoc, Convert.ToDecimal(codTipoDocumento), nombreCompleto, Fecha.ParseFecha(fechaNacimiento), Convert.ToDecimal(subsidio), Convert.ToDecimal(dependencia), Convert.ToDecimal(codParentesco), Convert.ToDecimal(codCiudadNacimiento), ClasesGeneralesPrc.TextAString(telefono), ClasesGeneralesPrc.TextAString(direccion), grupoSanguineo, Convert.ToDecimal(codCiudadResidencia), ClasesGeneralesPrc.TextAString(email), nombre1, ClasesGeneralesPrc.TextAString(nombre2), apellido1, ClasesGeneralesPrc.TextAString(apellido2), ClasesGeneralesPrc.TextAString(codConceptoUPC == "0" ? String.Empty : codConceptoUPC), contactoEmergencia, DBNull.Value, DBNull.Value, String.Empty, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, Convert.ToDecimal(Deptributario), DBNull.Value, DBNull.Value);
        }

        /// <summary>
        /// Realiza la actualiación de un familiar por medio de los datos que recibe
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <param name="consecutivo">Identifica el consecutivo de la fila</param>
        /// <param name="subsidio">Subsidio familiar</param>
        /// <param name="dependencia">si es o no dependiente</param>
        /// <param name="codParentesco">Codigo de parentesco</param>
        /// <param name="codCiudadNacimiento">codigo de la ciudad de nacimiento</param>
        /// <param name="numDoc">Numero de documento de identificacion</param>
        /// <param name="codTipoDocumento">Tip de documento de identificación</param>
        /// <param name="fechaNacimiento">Fecha de nacimiento</param>
        /// <param name="email">Correo electronico</param>
        /// <param name="telefono">Telefono fijo o celular</param>
        /// <param name="direccion">Direccion de residencia del familiar</param>
        /// <param name="nombre1">Primer Nombre</param>
        /// <param name="nombre2">Segundo Nombre</param>
        /// <param name="apellido1">Primer Apellido</param>
        /// <param name="apellido2">Segundo Apellido</param>
        /// <param name="grupoSanguineo">Grupo sanguineo del familiar</param>
        /// <param name="codCiudadResidencia">codigo de la ciudad de residencia</param>
        /// <param name="codConceptoUPC">Identificador de concepto de UPC</param>
        /// <param name="contactoEmergencia">Indica si el familiar es contacto de emergencia</param>
        public void Actualizar(string codEmpleado, string consecutivo, string numDoc, string codTipoDocumento, string fechaNacimiento, string subsidio, string dependencia, string codParentesco, string codCiudadNacimiento, string telefono, string direccion, string grupoSanguineo, string codCiudadResidencia, string email, string nombre1, string nombre2, string apellido1, string apellido2, string codConceptoUPC, string contactoEmergencia, string Deptributario)
        {
            ValidarDatos(codEmpleado, numDoc, codTipoDocumento, fechaNacimiento, codParentesco, codCiudadNacimiento, grupoSanguineo, codCiudadResidencia, nombre1, apellido1, codConceptoUPC);

            // Checked after ValidarDatos, so an invalid employee or document is reported before an
            // invalid consecutive. The consecutive selects which of the employee's relatives is
            // rewritten.
            if (!Validar.EsNumero(consecutivo))
                throw new ApplicationException("El valor del consecutivo no es válido");

            // The full name is rebuilt from its parts on every update, so it follows any change to
            // the separate names.
            var nombreCompleto = string.Join(" ", new[] { nombre1, nombre2, apellido1, apellido2 }.Where(s => !string.IsNullOrWhiteSpace(s)));

            // Uses the same conversions as Insertar: a "0" UPC concept is stored as empty, and the
            // fields this form lacks are sent empty.
            this._familiarBD.Actualizar(Convert.ToDecimal(codEmpleado), Convert.ToDecimal(consecutivo), numDoc, Convert.ToDecimal(codTipoDocumento), nombreCompleto, Fecha.ParseFecha(fechaNacimiento), Convert.ToDecimal(subsidio), Convert.ToDecimal(dependencia), Convert.ToDecimal(codParentesco), Convert.ToDecimal(codCiudadNacimiento), ClasesGeneralesPrc.TextAString(telefono), ClasesGeneralesPrc.TextAString(direccion), grupoSanguineo, Convert.ToDecimal(codCiudadResidencia), ClasesGeneralesPrc.TextAString(email), nombre1, ClasesGeneralesPrc.TextAString(nombre2), apellido1, ClasesGeneralesPrc.TextAString(apellido2), ClasesGeneralesPrc.TextAString(codConceptoUPC == "0" ? String.Empty : codConceptoUPC), contactoEmergencia, DBNull.Value, DBNull.Value, String.Empty, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, Convert.ToDecimal(Deptributario), (object)null, (object)null);
        }

        /// <summary>
        /// Realiza la eliminacion de un familiar por medio de los datos que recibe
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado</param>
        /// <param name="Consecutivo">Codigo del familiar a eliminar</param>
        public void Eliminar(decimal CodEmpleado, decimal Consecutivo)
        {
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                familiarBD.Borrar(CodEmpleado, Consecutivo);
            }
        }

        /// <summary>
        /// Encargado de consightar la informacion del fondo de prepagada
        /// </summary>
        /// <param name="CodFondo">Fondo a consultar </param>
        /// <returns></returns>
        public string BuscarMedicimaPrepagada(string CodFondo)
        {
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                return familiarBD.BuscarMedicimaPrepagada(CodFondo);
            }
        }

        public decimal BuscarEstadoCivil(decimal codEmpleado)
        {
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                return familiarBD.BuscarEstadoCivil(codEmpleado);
            }
        }

        /// <summary>
        /// Metodo encargado de retornar si tiene hijos
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado</param>
        /// <returns>boleano con la respuesta</returns>
        public bool BuscarHijos(string CodEmpleado)
        {
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                return familiarBD.BuscarHijos(CodEmpleado);
            }
        }

        /// <summary>
        /// Metodo encargado de retornar si tiene hijos con beneficio
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado</param>
        /// <returns>boleano con la respuesta</returns>
        public bool BuscarHijosBeneficio(string CodEmpleado)
        {
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                return familiarBD.BuscarHijosBeneficio(CodEmpleado);
            }
        }

        /// <summary>
        /// Metodo que retornara los hermanos disponibles segun las condiciones
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado</param>
        /// <returns></returns>
        public decimal BuscarHermanos(string CodEmpleado)
        {
            using (FamiliarBD familiarBD = new FamiliarBD(Motor))
            {
                return familiarBD.BuscarHermanos(CodEmpleado);
            }
        }

        /// <summary>
        /// Metodo que se encarga de la destruccion del objeto
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases the shared FamiliarBD. The reference is cleared on
            // both paths, so methods using _familiarBD throw NullReferenceException afterwards.
            if (disposing)
            {
                _familiarBD.Dispose();
            }
            this._familiarBD = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Metodo que procesara el archivo de cargue masivo
        /// </summary>
        /// <param name="ParamXML">Datos del archivo en formato XML</param>
        /// <param name="FlagTransaccion">Indica si se realizara la informacion cono transaccion</param>
        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            string instruccion = string.Empty,
                   codEmpleado = "";
            int

                    columnas = 0,
                    i = 0;

            object[] ParametrosEntrada, PE;
            // A record made only of the character reference &#x0; is a blank file line and is
            // rejected before any parsing.
            if (ParamXML.Contains("<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Linea Vacia, No se tiene en cuenta");

            // XML 1.0 does not allow a reference to character zero, so a trailing one is stripped
            // before deserializing. Without this the whole line would fail to deserialize.
            if (ParamXML.Contains("&#x0;</Registro>"))
                ParamXML = ParamXML.Replace("&#x0;</Registro>", "</Registro>");

            ParamProcesar pp = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), ParamXML);

            // Separador must be exactly one character, otherwise char.Parse throws
            // FormatException.
            ParametrosEntrada = pp.Registro.Split(char.Parse(pp.Separador));

            PE = new object[ParametrosEntrada.Length];
            // GetUpperBound(0) is the field count minus one, so this rejects a line that did not
            // split at all. With '|' as separator, "a" gives 0 and "a|b" gives 1.
            columnas = PE.GetUpperBound(0);
            if (columnas == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(pp.EstructuraXML);
            XmlNode structura = doc.GetElementsByTagName("Estructura")[0];
            XmlNodeList columnasa = structura.SelectNodes("Columna");
            string parametroCodEmpleado = "";
            // Begun before validation and insert, so the change to the previous tax dependent and
            // the new row commit together.
            Motor.BeginTransaction();
            // Each field is checked and converted against the Columna of the same index in
            // EstructuraXML.
            for (int count = 0; count < ParametrosEntrada.Length; count++)
            {
                PE[count] = this.Herramientas.ValidarxEstrucXML2(pp.EstructuraXML, count, ParametrosEntrada[count].ToString(), parametroCodEmpleado);
            }

            // Mapping is by position. The line needs at least 29 fields (indexes 0 to 28),
            // otherwise IndexOutOfRangeException. Blank subsidio, dependencia and UPC concept (4,
            // 5, 17) become "0". The birth date (3) is required and is reparsed into the current
            // culture's short date format. Dates 24, 25, 27 and 28 stay blank when blank and are
            // otherwise reparsed the same way.
            InsertarCargueMasivo(PE[0].ToString()
                                , PE[1].ToString()
                                , PE[2].ToString()
                                , DateTime.Parse(PE[3].ToString()).ToShortDateString()
                                , string.IsNullOrWhiteSpace(PE[4].ToString()) ? "0" : PE[4].ToString()
                                , string.IsNullOrWhiteSpace(PE[5].ToString()) ? "0" : PE[5].ToString()
                                , PE[6].ToString()
                                , PE[7].ToString()
                                , PE[8].ToString()
                                , PE[9].ToString()
                                , PE[10].ToString()
                                , PE[11].ToString()
                                , PE[12].ToString()
                                , PE[13].ToString()
                                , PE[14].ToString()
                                , PE[15].ToString()
                                , PE[16].ToString()
                                , string.IsNullOrWhiteSpace(PE[17].ToString()) ? "0" : PE[17].ToString()
                                , PE[18].ToString()
                                , PE[19].ToString()
                                , PE[20].ToString()
                                , PE[21].ToString()
                                , PE[22].ToString()
                                , PE[23].ToString()
                                , string.IsNullOrWhiteSpace(PE[24].ToString()) ? PE[24].ToString() : DateTime.Parse(PE[24].ToString()).ToShortDateString()
                                , string.IsNullOrWhiteSpace(PE[25].ToString()) ? PE[25].ToString() : DateTime.Parse(PE[25].ToString()).ToShortDateString()
                                , PE[26].ToString()
                                , string.IsNullOrWhiteSpace(PE[27].ToString()) ? PE[27].ToString() : DateTime.Parse(PE[27].ToString()).ToShortDateString()
                                , string.IsNullOrWhiteSpace(PE[28].ToString()) ? PE[28].ToString() : DateTime.Parse(PE[28].ToString()).ToShortDateString());

            // Reached only when every step above succeeded.
            if (Motor.TransaccionActiva)
                Motor.CommitTransaction();

        }

        /// <summary>
        /// Funcion que realizara la vlaidacion de la informacion entregadad por el usuario
        /// </summary>
        /// <param name="codEmpleado">Codigo del Empleado</param>
        /// <param name="numDoc">Numero de documento de identificacion</param>
        /// <param name="codTipoDocumento">Tip de documento de identificación</param>
        /// <param name="fechaNacimiento">Fecha de nacimiento</param>
        /// <param name="codParentesco">Codigo de parentesco</param>
        /// <param name="codCiudadNacimiento">codigo de la ciudad de nacimiento</param>
        /// <param name="grupoSanguineo">grupo sanguineo del familiar</param>
        /// <param name="codCiudadResidencia">codigo de la ciudad de residencia</param>
        /// <param name="nombre1">Primer Nombre</param>
        /// <param name="apellido1">Primer Apellido</param>
        /// <param name="CodConceptoUPC">Identificador de concepto de UPC</param>
        public void ValidarDatosCargueMasivo(string codEmpleado,
                                 string numDoc,
                                 string codTipoDocumento,
                                 string fechaNacimiento,
                                 string codParentesco,
                                 string codCiudadNacimiento,
                                 string grupoSanguineo,
                                 string codCiudadResidencia,
                                 string nombre1,
                                 string apellido1,
                                 string CodConceptoUPC,
                                 string ContactoEmergencia,
                                 string Deptributario,
                                 string BENEFICIOSPREPAGADA,
                                 string subsidio,
                                 string dependencia,
                                 string FECHAINIBENEFICIOSPREPAGADA,
                                 string FECHAFINBENEFICIOSPREPAGADA,
                                 string FECHAINIDEPTRIBUTARIO)
        {
            // Repeats the checks of ValidarDatos and adds the flags and dates that the file
            // carries. The first failure throws.
            using (ClasesGeneralesBD clases = new ClasesGeneralesBD(base.Motor))
            {
                if (!Validar.EsNumero(codEmpleado))
                    throw new ApplicationException("El Código Empleado no es válido");

                if (String.IsNullOrEmpty(clases.ValidaEmpleado(Convert.ToDecimal(codEmpleado))))
                    throw new ApplicationException("El Empleado no esta registado");

                if (String.IsNullOrEmpty(numDoc))
                    throw new ApplicationException("El Número de Documento no es válido");

                if (!Validar.EsNumero(codTipoDocumento))
                    throw new ApplicationException("El Tipo de Documento no es válido");

                if (!Validar.EsFecha(fechaNacimiento))
                    throw new ApplicationException("La Fecha de Nacimiento no es válida");

                if (!Validar.EsNumero(codParentesco))
                    throw new ApplicationException("El Código de Parentesco no es válido");

                if (!Validar.EsNumero(codCiudadNacimiento))
                    throw new ApplicationException("El Código de la Ciudad de Nacimiento no es válido");

                if (String.IsNullOrEmpty(clases.ValidaCiudad(Convert.ToDecimal(codCiudadNacimiento))))
                    throw new ApplicationException("El Codigo de la Ciudad de Nacimiento no esta registado");

                if (String.IsNullOrEmpty(grupoSanguineo))
                    throw new ApplicationException("El Grupo Sanguineo no es válido");

                if (!Validar.EsNumero(codCiudadResidencia))
                    throw new ApplicationException("El Código de la Ciudad de Residencia no es válido");

                if (String.IsNullOrEmpty(clases.ValidaCiudad(Convert.ToDecimal(codCiudadResidencia))))
                    throw new ApplicationException("El Codigo de la Ciudad de Residencia no esta registado");

                if (String.IsNullOrEmpty(nombre1))
                    throw new ApplicationException("El Primer Nombre del Familiar no es válido");

                if (String.IsNullOrEmpty(apellido1))
                    throw new ApplicationException("El Primer Apellido del Familiar no es válido");

                if (String.IsNullOrEmpty(CodConceptoUPC))
                    throw new ApplicationException("El Concepto UPC no es válido");

                // The contact flag must be exactly "N" or "S". The tax-dependent, subsidio and
                // dependencia flags must be exactly "0" or "1". Procesar has already turned blank
                // subsidio and dependencia into "0".
                if (ValidarValorEnArreglo("N;S", ContactoEmergencia))
                    throw new ApplicationException("El valor enviado como contacto de emergencia no es válido");

                if (ValidarValorEnArreglo("0;1", Deptributario))
                    throw new ApplicationException("El valor enviado como dependiente tributario no es válido");

                // The prepaid-benefit flag is optional. When present it must be "N" or "S".
                if (!String.IsNullOrEmpty(BENEFICIOSPREPAGADA))
                    if (ValidarValorEnArreglo("N;S", BENEFICIOSPREPAGADA))
                        throw new ApplicationException("El valor enviado como Beneficiario no es válido");

                if (ValidarValorEnArreglo("0;1", subsidio))
                    throw new ApplicationException("El valor enviado como contacto de emergencia no es válido");

                if (ValidarValorEnArreglo("0;1", dependencia))
                    throw new ApplicationException("El valor enviado como contacto de emergencia no es válido");

                // Prepaid benefit dates are optional and are checked only for format when present.
                // Their order is not compared.
                if (!String.IsNullOrEmpty(FECHAINIBENEFICIOSPREPAGADA))
                    if (!Validar.EsFecha(FECHAINIBENEFICIOSPREPAGADA))
                        throw new ApplicationException("La Fecha de inicio del beneficio de prepagada no es válida");

                if (!String.IsNullOrEmpty(FECHAFINBENEFICIOSPREPAGADA))
                    if (!Validar.EsFecha(FECHAFINBENEFICIOSPREPAGADA))
                        throw new ApplicationException("La Fecha de fin del beneficio de prepagada no es válida");


                if (Deptributario == "1")
                {
                    if (FECHAINIDEPTRIBUTARIO == "")
                        if (!Validar.EsFecha(FECHAINIDEPTRIBUTARIO))
                            throw new ApplicationException("La Fecha de inicio del dependiente tributario no es válida");
                }
            }
        }

        /// <summary>
        /// Realiza la insercion de un familiar por medio de los datos que recibe
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <param name="numDoc">Numero de documento de identificacion</param>
        /// <param name="codTipoDocumento">Tip de documento de identificación</param>
        /// <param name="fechaNacimiento">Fecha de nacimiento</param>
        /// <param name="subsidio">Subsidio familiar</param>
        /// <param name="dependencia">si es o no dependiente</param>
        /// <param name="codParentesco">Codigo de parentesco</param>
        /// <param name="codCiudadNacimiento">codigo de la ciudad de nacimiento</param>
        /// <param name="telefono">Telefono fijo o celular</param>
        /// <param name="direccion">Direccion de residencia del familiar</param>
        /// <param name="grupoSanguineo">Grupo sanguineo del familiar</param>
        /// <param name="codCiudadResidencia">codigo de la ciudad de residencia</param>
        /// <param name="email">Correo electronico</param>
        /// <param name="nombre1">Primer Nombre</param>
        /// <param name="nombre2">Segundo Nombre</param>
        /// <param name="apellido1">Primer Apellido</param>
        /// <param name="apellido2">Segundo Apellido</param>
        /// <param name="codConceptoUPC">Identificador de concepto de UPC</param>
        /// <param name="contactoEmergencia">Indica si el familiar es contacto de emergencia</param>
        /// <param name="CodGradoDiscapacidad">Grado de la discapacidad del familiar</param>
        /// <param name="CodTipoDIscapacidad">Identificador del tipo de discapacida del familiar</param>
        /// <param name="CondicionEspecial">Indica si el familiar se considera de condicion especial</param>
        /// <param name="CODMEDICINAPREPAGADA">Identificador de medicina prepagada</param>
        /// <param name="BENEFICIOSPREPAGADA">indica si el familiar tiene beneficios de medicina prepagada</param>
        /// <param name="FECHAINIBENEFICIOSPREPAGADA">Fecha inicial del beneficio de medicina prepagada</param>
        /// <param name="FECHAFINBENEFICIOSPREPAGADA">Fecha final del beneficio de medicina prepagada</param>
        /// <param name="Deptributario">Indica si es o no dependiente tributario el familiar</param>
        /// <param name="FECHAINIDEPTRIBUTARIO">Fecha incial de dependiente Tributario</param>
        /// <param name="FECHAFINDEPTRIBUTARIO">Fecha final de dependiente Tributario</param>
        public void InsertarCargueMasivo(string codEmpleado,
                                                             string numDoc,
                                                             string codTipoDocumento,
                                                             string fechaNacimiento,
                                                             string subsidio,
                                                             string dependencia,
                                                             string codParentesco,
                                                             string codCiudadNacimiento,
                                                             string telefono,
                                                             string direccion,
                                                             string grupoSanguineo,
                                                             string codCiudadResidencia,
                                                             string email,
                                                             string nombre1,
                                                             string nombre2,
                                                             string apellido1,
                                                             string apellido2,
                                                             string codConceptoUPC,
                                                             string contactoEmergencia,
                                                             string CodGradoDiscapacidad,
                                                             string CodTipoDIscapacidad,
                                                             string CondicionEspecial,
                                                             string CODMEDICINAPREPAGADA,
                                                             string BENEFICIOSPREPAGADA,
                                                             string FECHAINIBENEFICIOSPREPAGADA,
                                                             string FECHAFINBENEFICIOSPREPAGADA,
                                                             string Deptributario,
                                                             string FECHAINIDEPTRIBUTARIO,
                                                             string FECHAFINDEPTRIBUTARIO)
        {

            // Validation comes first, so a rejected line writes nothing, not even the previous tax
            // dependent's change.
            ValidarDatosCargueMasivo(codEmpleado,
                                 numDoc,
                                 codTipoDocumento,
                                 fechaNacimiento,
                                 codParentesco,
                                 codCiudadNacimiento,
                                 grupoSanguineo,
                                 codCiudadResidencia,
                                 nombre1,
                                 apellido1,
                                 codConceptoUPC,
                                 contactoEmergencia,
                                 Deptributario,
                                 BENEFICIOSPREPAGADA,
                                 subsidio,
                                 dependencia,
                                 FECHAINIBENEFICIOSPREPAGADA,
                                 FECHAFINBENEFICIOSPREPAGADA,
                                 FECHAINIDEPTRIBUTARIO);


            // Order matters here. ActualizarFechafinAntDepenTri writes using the new start date
            // before the overlap check runs, so the check sees that change. Swapping the calls
            // would compare against the unchanged record. When called from Procesar, both run
            // inside its transaction.
            if (Deptributario == "1")
            {
                ActualizarFechafinAntDepenTri(Decimal.Parse(codEmpleado), FECHAINIDEPTRIBUTARIO);
                ValidacionFechasDepTributarioI(FECHAINIDEPTRIBUTARIO, FECHAFINDEPTRIBUTARIO, Decimal.Parse(codEmpleado));
            }

            // Numbered the same way as Insertar: stored consecutive plus one, or 1 when the stored
            // value is not numeric.
            string consecutivo = this._familiarBD.RetornarConsecutivo(Convert.ToDecimal(codEmpleado));

            decimal consec = 1;

            if (Validar.EsNumero(consecutivo))
                consec = Convert.ToDecimal(consecutivo) + 1;

            var nombreCompleto = string.Join(" ", new[] { nombre1, nombre2, apellido1, apellido2 }.Where(s => !string.IsNullOrWhiteSpace(s)));

            // Unlike Insertar, the disability, prepaid-plan and tax-dependent date fields come
            // from the file, each passed through TextAString.
            this._familiarBD.Insertar(Convert.ToDecimal(codEmpleado), consec, numDoc, Convert.ToDecimal(codTipoDocumento), nombreCompleto, Fecha.ParseFecha(fechaNacimiento), Convert.ToDecimal(subsidio), Convert.ToDecimal(dependencia), Convert.ToDecimal(codParentesco), Convert.ToDecimal(codCiudadNacimiento), ClasesGeneralesPrc.TextAString(telefono), ClasesGeneralesPrc.TextAString(direccion), grupoSanguineo, Convert.ToDecimal(codCiudadResidencia), ClasesGeneralesPrc.TextAString(email), nombre1, ClasesGeneralesPrc.TextAString(nombre2), apellido1, ClasesGeneralesPrc.TextAString(apellido2), ClasesGeneralesPrc.TextAString(codConceptoUPC == "0" ? String.Empty : codConceptoUPC), contactoEmergencia, ClasesGeneralesPrc.TextAString(CodGradoDiscapacidad), ClasesGeneralesPrc.TextAString(CodTipoDIscapacidad), CondicionEspecial, ClasesGeneralesPrc.TextAString(CODMEDICINAPREPAGADA), ClasesGeneralesPrc.TextAString(BENEFICIOSPREPAGADA), ClasesGeneralesPrc.TextAString(FECHAINIBENEFICIOSPREPAGADA), ClasesGeneralesPrc.TextAString(FECHAFINBENEFICIOSPREPAGADA), Convert.ToDecimal(Deptributario), ClasesGeneralesPrc.TextAString(FECHAINIDEPTRIBUTARIO), ClasesGeneralesPrc.TextAString(FECHAFINDEPTRIBUTARIO));
        }

        //Usado en el cargue masivo familiar
        public void ValidacionFechasDepTributarioI(object FECHAINIDEPTRIBUTARIO, object FECHAFINDEPTRIBUTARIO, decimal CodEmplado)
        {

            // Throws when FamiliarBD reports another tax dependent of this employee within the
            // given dates. Used for new rows.
            if (_familiarBD.ValidacionDepEntreFechasI(CodEmplado, FECHAINIDEPTRIBUTARIO, FECHAFINDEPTRIBUTARIO))
            {
                throw new ApplicationException("Ya Existe un dependiente tributario entre estas fechas");
            }
        }

        public void ValidacionFechasDepTributarioU(object FECHAINIDEPTRIBUTARIO, object FECHAFINDEPTRIBUTARIO, decimal CodEmplado, decimal Consecutivo)
        {

            // Same check for an existing row, which also receives the consecutive of the row being
            // edited.
            if (_familiarBD.ValidacionDepEntreFechasU(CodEmplado, FECHAINIDEPTRIBUTARIO, FECHAFINDEPTRIBUTARIO, Consecutivo))
            {
                throw new ApplicationException("Ya Existe un dependiente tributario entre estas fechas");
            }
        }

        public void ActualizarFechafinAntDepenTri(decimal CodEmpleado, object FECHAINIDEPTRIBUTARIO)
        {
            // A result of 0 means there is no earlier tax dependent to adjust, and nothing is
            // written.
            decimal _Consecutivo = this._familiarBD.ConsecutivoActuaizarAnteDepediente(CodEmpleado, FECHAINIDEPTRIBUTARIO);
            if (_Consecutivo != 0)
            {
                this._familiarBD.ActDepTriAnt(CodEmpleado, _Consecutivo, FECHAINIDEPTRIBUTARIO);

            }
        }


    }

}
