/*
 * Imports one delimited line of a bulk uniform-delivery load. Procesar deserializes a
 * ParamProcesar, splits its Registro by the single-character Separador and checks the field count
 * against the Columna nodes of the XML Estructura. For action "I" with the validation bit set, it
 * converts each field against that structure and passes the first five to InsertarDotacion.
 * InsertarDotacion validates the period, employee, employment link, element and quantity, inserts
 * a delivery detail and sets the employee's period row to state "E". Procesar stores the separator
 * in sSeparador, and InsertarDotacion puts it between the employee code and the text of every
 * error message, so Procesar must run first for that prefix to carry the separator.
 */
using System;
using System.Linq;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Xml;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Proceso
{
    class CargueMasivoEntregaDotacion: BasePrc, IArchivoImportacion
    {

        private CentroCostoBD bdCentroCosto;
        private EVROLIN.HG.Comun.Validar Herramientas;
        /// <summary>
        /// Set by Procesar and used only to join the employee code and the message in errors. It
        /// stays empty if InsertarDotacion is called without Procesar.
        /// </summary>
        private string sSeparador = "";
        /// <summary>
        /// Holds the employee code seen by the previous ValidarTransaccion call. It starts as
        /// "Initial", so the first real code always counts as a new employee.
        /// </summary>
        public String sFlagCodEmpleado = "Initial";

        public CargueMasivoEntregaDotacion(Motor MotorBD)
            : base(MotorBD)
        {
            bdCentroCosto = new CentroCostoBD(MotorBD);
            Herramientas = new EVROLIN.HG.Comun.Validar();
        }

        /// <summary>
        /// The shared CentroCostoBD is disposed only on explicit disposal. The field is cleared in
        /// both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdCentroCosto.Dispose();
            }

            bdCentroCosto = null;

            base.Dispose(disposing);
        }

        public void Procesar(string PamamXML, Boolean FlagTransaccion)
        {
            String CadenaTransacciones = "";                       

            ParamProcesar pProcesar = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            // char.Parse throws unless Separador is exactly one character. Split then yields one
            // element per field.
            Object[] arrValores = pProcesar.Registro.Split(char.Parse(pProcesar.Separador));
            int nLenarrValoresRegistro;
            Object[] arrDatos = new Object[arrValores.Length];
            // GetUpperBound(0) is Length minus one. Zero means the line produced a single field,
            // for example "202301,15" split by ';', which is taken as a wrong separator or
            // structure.
            nLenarrValoresRegistro = arrValores.GetUpperBound(0);
            if(nLenarrValoresRegistro == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            XmlDocument xmlDocum = new XmlDocument();
            xmlDocum.LoadXml(pProcesar.EstructuraXML);

            XmlNode oNodo;
            // Only the first Estructura element is read, and its direct Columna children define
            // the expected fields.
            oNodo = xmlDocum.GetElementsByTagName("Estructura")[0];

            XmlNodeList oNodoColumnas;
            oNodoColumnas = oNodo.SelectNodes("Columna");

            // Field counts must match exactly. Five columns against six values throws with '5' and
            // '6' in the message.
            if (arrValores.Length != oNodoColumnas.Count)
                throw new System.ApplicationException(String.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", oNodoColumnas.Count, arrValores.Length));
            
            sSeparador = pProcesar.Separador;
            
            switch (pProcesar.Accion)
            {
                case "I": // Insertar
                    {
                        // Bit 1 of Opciones turns on validation and insertion. Opciones 3 gives 3
                        // & 1 = 1 and processes the line, while 2 gives 0 and the line is accepted
                        // without any insert.
                        if ((pProcesar.Opciones & 1) == 1) //Validar
                        {
                            int nContarDatos = 0;

                            for (nContarDatos = 0; nContarDatos < arrValores.Length; nContarDatos++)
                            {
                                // Each raw value is converted and checked against the column with
                                // the same index in the structure. The converted value replaces
                                // the raw string in arrDatos.
                                arrDatos[nContarDatos] = Herramientas.ValidarxEstrucXML2(pProcesar.EstructuraXML, nContarDatos, arrValores[nContarDatos].ToString(), "");
                            }

                            // Positions are fixed: 0 period, 1 employee code, 2 element code, 3
                            // size, 4 quantity. Any further columns pass the count check but are
                            // not used.
                            InsertarDotacion(arrDatos[0], arrDatos[1], arrDatos[2], arrDatos[3], arrDatos[4]);
                        }
                    }
                    break;
                case "U": // Actualizar
                    {
                        #region Actualizar
                        return;
                        #endregion
                    }
                case "D": // Borrar
                    {
                        #region Borrar
                        return;
                        #endregion
                    }
                case "E": // Ejecutar
                    {
                        #region Ejecutar
                        return;
                        #endregion
                    }
                default:
                    break;
            }   
       
        }


        /// <summary>
        /// Begins a transaction on every provider except MySql, before the employee check runs. A
        /// repeated employee code with FlagTransaccion false is rejected. For example, a previous
        /// "15" and current "15" with false throws, and sFlagCodEmpleado stays "15" because the
        /// assignment at the end is skipped.
        /// </summary>
        public void ValidarTransaccion(string CodEmpleado, Boolean FlagTransaccion)
        {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.MySql) Motor.BeginTransaction();
            if ((sFlagCodEmpleado == CodEmpleado) && (!FlagTransaccion))
                throw new System.ApplicationException("Rechazo. Por Registros Anteriores con error del Mismo Empleado");
            if (sFlagCodEmpleado != CodEmpleado)
                FlagTransaccion = true;

            sFlagCodEmpleado = CodEmpleado;
        }

        /// <summary>
        /// Each check throws ApplicationException, and the first failed check stops the row before
        /// anything is written. The period must be numeric and must exist before the employee is
        /// looked at.
        /// </summary>
        public void InsertarDotacion(Object oPeriodo, Object oCodEmpleado, Object oCodElemento, Object oTalla, Object oCantidad)
        {
            decimal nNumvinculacion = 0;
            decimal nVinculaciondet = 0;
            DotacionEntregaDet_MPP DotacionEntregaModelo = new DotacionEntregaDet_MPP();

            //VALIDAR PERIODO
            if ((oPeriodo == null) || (oPeriodo == System.DBNull.Value)) throw new System.ApplicationException(oCodEmpleado + sSeparador + "El Periodo es obligatorio.");
            if (!Validar.EsNumero(oPeriodo.ToString())) throw new System.ApplicationException(oCodEmpleado + sSeparador + "El Periodo, debe ser numerico.");

            using (DotacionPrc DotacionEntregaPrc = new DotacionPrc(this.Motor))
            {
                DotacionEntrega_MPP DotacionPeriodo = DotacionEntregaPrc.Seleccionar(oPeriodo.ToString());
                if (DotacionPeriodo == null) throw new System.ApplicationException(oCodEmpleado + sSeparador + "El Periodo no existe.");
                DotacionEntregaEmpleado_MPP oEmpleadoPeriodo;

                //VALIDACIONES EMPLEADO
                using (EmpleadoPrc EmpleadoPrc = new EmpleadoPrc(this.Motor))
                {
                    // The employee checks for numeric format and existence run only when a code is
                    // present.
                    if ((oCodEmpleado != null) && (oCodEmpleado != System.DBNull.Value))
                    {
                        if (!Validar.EsNumero(oCodEmpleado.ToString())) throw new System.ApplicationException(oCodEmpleado + sSeparador + "El CodEmpleado, debe ser numerico.");
                        if (EmpleadoPrc.SeleccionarModelo(decimal.Parse(oCodEmpleado.ToString())) == null) throw new System.ApplicationException(oCodEmpleado + sSeparador + "El empleado no existe.");
                    }
                }
                using (VinculacionBD VinculacionBD = new VinculacionBD(Motor))
                {
                    // -1 is the value that means the employee has no current employment link.
                    nNumvinculacion = VinculacionBD.ObtieneVinculacionActual(decimal.Parse(oCodEmpleado.ToString()));
                    if (nNumvinculacion.Equals((decimal)(-1))) throw new System.ApplicationException(oCodEmpleado + sSeparador + "El empleado no tiene una vinculacion activa.");
                }

                using (VinculacionDetBD VinculacionDetBD = new VinculacionDetBD(Motor))
                {
                    // Here 0 means no detail record exists for that link.
                    nVinculaciondet = VinculacionDetBD.ObtenerVinculacionDetUltima(nNumvinculacion);
                    if (nVinculaciondet.Equals((decimal)(0))) throw new System.ApplicationException(oCodEmpleado + sSeparador + "El empleado no tien un detalle actual activo.");
                }

                // Finds the employee's row for this period and link. A null result covers both an
                // employee not included in the period and one whose delivery is already done.
                oEmpleadoPeriodo = DotacionEntregaPrc.SeleccionarXImportacion(oPeriodo.ToString(), nNumvinculacion);
                if (oEmpleadoPeriodo == null) throw new System.ApplicationException(oCodEmpleado + sSeparador + "El empleado no esta incluido en el periodo ingresado o ya se le entregó dotación.");

                //VALIDACIONES ELEMENTO
                if ((oCodElemento == null) || (oCodElemento == System.DBNull.Value)) throw new System.ApplicationException(oCodEmpleado + sSeparador + "Elemento no valido.");
                if (!Validar.EsNumero(oCodElemento.ToString())) throw new System.ApplicationException(oCodEmpleado + sSeparador + "Elemento no valido");
                // The element must exist on its own first, and then must also be linked to the
                // period.
                if (DotacionEntregaPrc.Seleccionar(decimal.Parse(oCodElemento.ToString())) == null) throw new System.ApplicationException("El elemento no existe.");

                if (DotacionEntregaPrc.Seleccionar(oPeriodo.ToString(), decimal.Parse(oCodElemento.ToString())) == null) throw new System.ApplicationException(oCodEmpleado + sSeparador + "El elemento no esta asociado al periodo.");

                
                //VALIDAR OTROS DILIGENCIADOS
                if ((oCantidad == null) || (oCantidad == System.DBNull.Value)) throw new System.ApplicationException(oCodEmpleado + sSeparador + "Cantidad no valida.");
                if (!Validar.EsNumero(oCantidad.ToString())) throw new System.ApplicationException(oCodEmpleado + sSeparador + "Cantidad no valida.");
                // Numeric but zero or negative quantities are rejected, for example "0" or "-2".
                if (decimal.Parse(oCantidad.ToString()) <= 0) throw new System.ApplicationException(oCodEmpleado + sSeparador + "La cantidad debe ser mayor a cero.");


                //INSERTAR DOTACION
                DotacionEntregaModelo.CODDOTACIONENTREGA = oEmpleadoPeriodo.CODDOTACIONENTREGA;
                // The keys come from the employee-period row found above, not from the input line.
                DotacionEntregaModelo.NUMVINCULACION = oEmpleadoPeriodo.NUMVINCULACION;
                DotacionEntregaModelo.VINCULACIONDET = oEmpleadoPeriodo.VINCULACIONDET;
                DotacionEntregaModelo.CODELEMENTODOTACION = decimal.Parse(oCodElemento.ToString());
                // Size is not validated and is stored as its text.
                DotacionEntregaModelo.TALLA = oTalla.ToString();
                DotacionEntregaModelo.CANTIDAD = decimal.Parse(oCantidad.ToString());
                DotacionEntregaModelo.FECHAENTREGA = System.DateTime.Now;
                DotacionEntregaModelo.ESTADO = "E";
                DotacionEntregaModelo.USUARIO = Motor.Certificado.Usuario;

                // A lookup with the fully built model prevents a second detail row for the same
                // period, employee link and element.
                if (DotacionEntregaPrc.Seleccionar(DotacionEntregaModelo) != null) throw new System.ApplicationException(oCodEmpleado + sSeparador + "Ya existe registro para ese periodo, empleado y elemento de dotacion.");
                
                DotacionEntregaPrc.Insertar(DotacionEntregaModelo);

                // After the detail insert, the employee's row for the period is updated to state
                // "E" using the same three keys.
                DotacionEntregaEmpleado_MPP oModeloEmpleado = new DotacionEntregaEmpleado_MPP();
                oModeloEmpleado.CODDOTACIONENTREGA = DotacionEntregaModelo.CODDOTACIONENTREGA;
                oModeloEmpleado.NUMVINCULACION = DotacionEntregaModelo.NUMVINCULACION;
                oModeloEmpleado.VINCULACIONDET = DotacionEntregaModelo.VINCULACIONDET;
                oModeloEmpleado.ESTADO = "E";
                DotacionEntregaPrc.Actualizar(oModeloEmpleado);
            }
        }


    }
}
