/*
 * Turns one delimited line of an import file into a CuentaBancaria_M and asks CuentaBancariaPrc to
 * create it. Procesar deserializes the ParamProcesar XML and splits Registro on the Separador
 * character. It passes each field, with its index and the column structure XML, to Validar, then
 * maps the eight results by position onto the model. ValidarTransaccion keeps the previous
 * employee code in sFlagCodEmpleado, so consecutive calls on one instance share that state.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using System;
using System.Xml;

namespace EvbeLio.PP.Proceso
{
    public class ImportarCuentaBancariaPrc : BasePrc, IArchivoImportacion
    {
        private CuentaBancariaPrc _prc;
        public readonly Validar Herramientas;
        /// <summary>
        /// Employee code from the last ValidarTransaccion call; the starting text only means the
        /// first call sees a different code.
        /// </summary>
        public string sFlagCodEmpleado = "Initial";

        public ImportarCuentaBancariaPrc(Motor MotorBD) : base(MotorBD)
        {
            _prc = new CuentaBancariaPrc(MotorBD);
            Herramientas = new Validar();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _prc.Dispose();
            }
            _prc = null;
            base.Dispose(disposing);
        }

        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            string mensaje = "";
            int num1 = 0;
            int num2 = 0;
            ParamProcesar paramProcesar = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            object[] objArray1;
            // char.Parse requires Separador to be exactly one character and throws otherwise,
            // before any field is read.
            object[] objArray2 = paramProcesar.Registro.Split(new char[1]
            {
                char.Parse(paramProcesar.Separador)
            });
            objArray1 = objArray2;
            // GetUpperBound is Length - 1, so 0 means the separator never occurred; any count
            // other than eight fields is also rejected.
            num1 = objArray1.GetUpperBound(0);
            if (num1 == 0 || objArray1.Length != 8)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");
            XmlDocument xmlDocument1 = new XmlDocument();
            xmlDocument1.LoadXml(paramProcesar.EstructuraXML);
            XmlNode elementsByTagName = xmlDocument1.GetElementsByTagName("Estructura")[0];
            XmlNodeList xmlNodeList = elementsByTagName.SelectNodes("Columna");
            // The array is sized by the Columna count, but the loop writes eight entries, so the
            // structure must declare at least eight columns.
            object[] objArray3 = new object[xmlNodeList.Count];
            switch (paramProcesar.Accion)
            {
                case "I":
                    // With bit 1 of Opciones clear, an "I" record passes the shape checks but
                    // nothing is saved.
                    if ((paramProcesar.Opciones & 1) == 1)
                    {
                        num2 = 0;
                        while (num2 < objArray1.Length)
                        {
                            objArray3[num2] = Herramientas.ValidarxEstrucXML2(paramProcesar.EstructuraXML, num2, objArray1[num2].ToString(), "");
                            ++num2;
                        }

                        EvbeLio.PP.Modelo.CuentaBancaria_M CuentaModel = new EvbeLio.PP.Modelo.CuentaBancaria_M()
                        {
                            CodTipoDocumento = ValidarNullable<decimal?>(objArray3[0]),
                            NumDocumento = ValidarNullable<string>(objArray3[1]),
                            FechaIni = ValidarNullable<DateTime?>(objArray3[2]),
                            CodBanco = ValidarNullable<decimal?>(objArray3[3]),
                            CodCiudad = ValidarNullable<decimal?>(objArray3[4]),
                            CodBancoSucursal = ValidarNullable<decimal?>(objArray3[5]),
                            NumCuenta = ValidarNullable<string>(objArray3[6]),
                            CuentaTipo = ValidarNullable<string>(objArray3[7]),
                            Observaciones = "Importado por archivo"
                        };

                        try
                        {
                            _prc.CrearCuentasBancariasImportacion(CuentaModel);
                        }
                        catch (ApplicationException ex)
                        {
                            // Only ApplicationException is rewrapped, with the document number as
                            // prefix; other exception types propagate unchanged.
                            throw new ApplicationException(CuentaModel.NumDocumento + " -> " + ex.Message);
                        }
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
        /// DBNull becomes default(T), which is null for the nullable and string types used here.
        /// Any other value is cast directly, so it must already be boxed as that type; for example,
        /// a boxed int read as decimal? throws InvalidCastException.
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
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlServer)
                Motor.BeginTransaction();
            // A repeat of the previous employee code is rejected when FlagTransaccion is false; a
            // different code passes whatever the flag.
            if (sFlagCodEmpleado == CodEmpleado && !FlagTransaccion)
                throw new ApplicationException("Rechazo. Por Registros Anteriores con error del Mismo Empleado");
            if (sFlagCodEmpleado != CodEmpleado)
                FlagTransaccion = true;
            sFlagCodEmpleado = CodEmpleado;
        }
    }
}
