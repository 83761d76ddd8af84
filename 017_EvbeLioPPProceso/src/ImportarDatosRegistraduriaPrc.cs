/*
 * Validates one 24-field civil registry line from an import file and stores it through
 * RegistraduriaBD. The constructor builds the list of accepted ESTADOCEDULA codes from three
 * settings. Procesar deserializes ParamProcesar, splits Registro on Separador, checks the field
 * count and converts each field through Validar using the column structure XML. It then maps the
 * fields by position onto Registraduria_MH. InsertarPersonaRegistraduria applies the existence,
 * gender and state checks before inserting, and ValidarTransaccion tracks the previous employee
 * code in sFlagCodEmpleado across calls.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using System;
using System.Linq;
using System.Xml;

namespace EvbeLio.PP.Proceso
{
    public class ImportarDatosRegistraduriaPrc : BasePrc, IArchivoImportacion
    {
        private RegistraduriaBD _db;
        public readonly Validar Herramientas;
        public const int TOTAL_COLUMNAS = 24;

        /// <summary>
        /// Accepted ESTADOCEDULA codes built once per instance; the three settings are merged, so
        /// the source setting of each code is not kept.
        /// </summary>
        public decimal[] Estados;

        /// <summary>
        /// Compared with exact, case-sensitive equality, so "Masculino" or a null GENERO is
        /// rejected.
        /// </summary>
        public string[] GENEROS = new string[]
        {
            "MASCULINO",
            "FEMENINO",
        };

        public ImportarDatosRegistraduriaPrc(Motor MotorBD) : base(MotorBD)
        {
            _db = new RegistraduriaBD(MotorBD);
            Herramientas = new Validar();

            // Each setting is a comma-separated list of numbers, e.g. "21,23" gives {21, 23}. An
            // empty or non-numeric entry makes decimal.Parse throw FormatException, so
            // construction fails.
            decimal[] RNEC_COD_FALLECIDO = Motor
                .LeerConfiguracion2("RNEC_COD_FALLECIDO", "21")
                .Split(',')
                .Select(decimal.Parse)
                .ToArray();
            decimal[] RNEC_COD_VIGENTE = Motor
                .LeerConfiguracion2("RNEC_COD_VIGENTE", "0")
                .Split(',')
                .Select(decimal.Parse)
                .ToArray();
            decimal[] RNEC_COD_CANCELADO = Motor
                .LeerConfiguracion2("RNEC_COD_CANCELADO", "22")
                .Split(',')
                .Select(decimal.Parse)
                .ToArray();

            // Duplicate codes across settings are kept, which makes no difference to the Contains
            // check that uses Estados.
            Estados = RNEC_COD_FALLECIDO.Concat(RNEC_COD_VIGENTE).Concat(RNEC_COD_CANCELADO).ToArray();
        }

        /// <summary>
        /// The owned RegistraduriaBD is disposed only on explicit disposal, but the reference is
        /// dropped in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _db.Dispose();
            }

            _db = null;
            base.Dispose(disposing);
        }

        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            string mensaje = "";
            int num1 = 0;
            int num2 = 0;
            ParamProcesar paramProcesar = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            object[] objArray1;
            object[] objArray2 = paramProcesar.Registro.Split(new char[1]
            {
                char.Parse(paramProcesar.Separador)
            });
            objArray1 = objArray2;
            num1 = objArray1.GetUpperBound(0);
            // A single field means the separator never occurred in the line.
            if (num1 == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");
            XmlDocument xmlDocument1 = new XmlDocument();
            xmlDocument1.LoadXml(paramProcesar.EstructuraXML);
            XmlNode elementsByTagName = xmlDocument1.GetElementsByTagName("Estructura")[0];
            XmlNodeList xmlNodeList = elementsByTagName.SelectNodes("Columna");
            // The array is sized by the Columna count, but the loop writes 24 entries, so the
            // structure must declare at least 24 columns.
            object[] objArray3 = new object[xmlNodeList.Count];

            // The count check runs before the action is examined, so a malformed line fails even
            // for "U", "D" or "E".
            if (objArray1.Length != TOTAL_COLUMNAS)
                throw new ApplicationException(
                    String.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", TOTAL_COLUMNAS,
                        objArray1.Length));

            switch (paramProcesar.Accion)
            {
                case "I":
                    if ((paramProcesar.Opciones & 1) == 1)
                    {
                        num2 = 0;
                        while (num2 < objArray1.Length)
                        {
                            objArray3[num2] = Herramientas.ValidarxEstrucXML2(paramProcesar.EstructuraXML, num2, objArray1[num2].ToString(), "");
                            ++num2;
                        }

                        // NUMDOCUMENTO, PRIMERNOMBRE, PRIMERAPELLIDO and ESTADOCEDULA go through
                        // ToString, so a DBNull there becomes an empty string. The other fields
                        // map DBNull to null. FECHACONSULTA is the local time of this import.
                        Registraduria_MH registraduriaDTO = new Registraduria_MH()
                        {
                            NUMDOCUMENTO = objArray3[0].ToString(),
                            PRIMERNOMBRE = objArray3[1].ToString(),
                            SEGUNDONOMBRE = ValidarNullable<string>(objArray3[2]),
                            PRIMERAPELLIDO = objArray3[3].ToString(),
                            SEGUNDOAPELLIDO = ValidarNullable<string>(objArray3[4]),
                            PARTICULA = ValidarNullable<string>(objArray3[5]),
                            FECHANACIMIENTO = ValidarNullable<DateTime?>(objArray3[6]),
                            LUGARNACIMIENTO = ValidarNullable<string>(objArray3[7]),
                            GENERO = ValidarNullable<string>(objArray3[8]),
                            FECHADEFUNCION = ValidarNullable<DateTime?>(objArray3[9]),
                            SERIAL = ValidarNullable<string>(objArray3[10]),
                            FECHAEXPEDICION = ValidarNullable<DateTime?>(objArray3[11]),
                            ESTADOCEDULA = objArray3[12].ToString(),
                            DEPARTAMENTO = ValidarNullable<string>(objArray3[13]),
                            MUNICIPIO = ValidarNullable<string>(objArray3[14]),
                            ANORESOLUCION = ValidarNullable<string>(objArray3[15]),
                            INFORMANTE = ValidarNullable<string>(objArray3[16]),
                            LUGARNOVEDAD = ValidarNullable<string>(objArray3[17]),
                            LUGARPREPARACION = ValidarNullable<string>(objArray3[18]),
                            NUMERO = ValidarNullable<string>(objArray3[19]),
                            ESTATURA = ValidarNullable<string>(objArray3[20]),
                            FECHAAFECTACION = ValidarNullable<DateTime?>(objArray3[21]),
                            FECHAREFERENCIA = ValidarNullable<DateTime?>(objArray3[22]),
                            GRUPOSANGUINEO = ValidarNullable<string>(objArray3[23]),
                            FECHACONSULTA = DateTime.Now
                        };

                        // A row that fails any check throws ApplicationException here, and nothing
                        // is inserted for it.
                        InsertarPersonaRegistraduria(registraduriaDTO);
                        break;
                    }

                    break;
                case "U":
                    return;
                case "D":
                    return;
                case "E":
                    break;
            }
        }

        /// <summary>
        /// DBNull becomes default(T), which is null for the string and DateTime? targets used here.
        /// Other values are cast directly and must already be boxed as that type.
        /// </summary>
        private T ValidarNullable<T>(object objecto)
        {
            if (objecto != DBNull.Value)
                return (T)objecto;
            else
                return default(T);
        }

        public void ValidarTransaccion(string CodEmpleado, bool FlagTransaccion)
        {
            // Begins a transaction on the shared Motor on each call, for every provider except
            // SqlClient.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient)
            {
                Motor.BeginTransaction();
            }

            // A repeat of the previous employee code is rejected when FlagTransaccion is false; a
            // different code passes whatever the flag.
            if (sFlagCodEmpleado == CodEmpleado && !FlagTransaccion)
            {
                throw new ApplicationException("Rechazo. Por Registros Anteriores con error del Mismo Empleado");
            }

            if (sFlagCodEmpleado != CodEmpleado)
            {
                FlagTransaccion = true;
            }

            sFlagCodEmpleado = CodEmpleado;
        }

        /// <summary>
        /// Employee code from the last ValidarTransaccion call; the starting text only means the
        /// first call sees a different code.
        /// </summary>
        public string sFlagCodEmpleado = "Initial";

        /// <summary>
        /// Realiza las validaciones y las eliminaciones correspondientes para poder evitar conflictos de datos duplicados a la hora
        /// de su importacion. 
        /// </summary>
        /// <param name="datosPersona">este es el modelo de la registraduria</param>
        /// <exception cref="ApplicationException">uno mensaje generico dependiendo el error tipico</exception>
        public void InsertarPersonaRegistraduria(Registraduria_MH datosPersona)
        {
            // Prefix for every error message below, e.g. " 123 -> " for document 123.
            string numDocumento = " " + datosPersona.NUMDOCUMENTO + " -> ";

            // Only the exact value "S" enables the existence check; the default "N" and any other
            // value disable it.
            bool VERIFICAR_EXISTENCIA = Motor.LeerConfiguracion2("RNEC_IMPVEXIS", "N") == "S";

            // Verifica que la indentificacion si exite en sistema del contrario 
            // no nos vamos a poder crear la ficha para poder modificarla o no se mostrara en ninguna parte
            if (!_db.ExisteEmpleadoDatosBasicos(datosPersona.NUMDOCUMENTO) && VERIFICAR_EXISTENCIA)
            {
                throw new ApplicationException($"{numDocumento}El empleado no existe en la base de datos");
            }

            // Verifica que el genero si este contemplado en este sistema ya que manejamos esta opcion 
            // como una cadena de texto
            if (!GENEROS.Contains(datosPersona.GENERO))
            {
                throw new ApplicationException(
                    $"{numDocumento}El genero no es valido, generos permitidos: {String.Join(", ", GENEROS)}");
            }

            // Verifica que el estado este dentro de la lista segun configuracion
            if (!Estados.Contains(decimal.Parse(datosPersona.ESTADOCEDULA)))
            {
                throw new ApplicationException($"{numDocumento}El estado de la cedula no es valido");
            }

            // Reached only after the existence, gender and state checks pass, in that order, so
            // the first failure decides the message.
            _db.InsertarRegistroRegistraduria(datosPersona);
        }
    }
}
