using System;
using System.Linq;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Proceso
{
    public class ImportarCentroCostoPrc : BasePrc, IArchivoImportacion
    {
        #region "variables"

        /// <summary>
        /// Created in the constructor and released in Dispose; the lookups and the insert below
        /// open their own CentroCostoBD instances instead.
        /// </summary>
        CentroCostoBD bdCentroCosto;
        /// <summary>
        /// Used by Procesar to check each field against its column definition.
        /// </summary>
        EVROLIN.HG.Comun.Validar Herramientas;

        /// <summary>
        /// Employee code from the previous ValidarTransaccion call. Until the first call it holds
        /// Initial, so a first call with any other code counts as a new employee.
        /// </summary>
        public string sFlagCodEmpleado = "Initial";
        #endregion

        #region "constructor"
        public ImportarCentroCostoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdCentroCosto = new CentroCostoBD(MotorBD);
            Herramientas = new EVROLIN.HG.Comun.Validar();
            
        }

        /// <summary>
        /// The field is set to null whether or not disposing is true, and the base class is
        /// disposed last, after this object's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdCentroCosto.Dispose();
                
            }
            
            bdCentroCosto=null;
           
            base.Dispose(disposing);
        }

        #endregion


        #region ImportarArchivo

        /// <summary>
        /// Handles one record per call. PamamXML must deserialize to ParamProcesar, whose Registro,
        /// Separador, EstructuraXML, Accion and Opciones values drive the import.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
           
            string CodigoDependencia = "";

            int Columnas = 0;
            int i = 0;

            ParamProcesar oParamProcesar = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            // char.Parse requires Separador to be exactly one character; otherwise it throws
            // before any validation runs.
            var arr = oParamProcesar.Registro.Split(char.Parse(oParamProcesar.Separador));
            object[] ValColumnaXML = new object[arr.Length];
            // The upper bound is one less than the field count. For example, A;B split on ; gives
            // two fields and bound 1, while a line without the separator gives one field and bound
            // 0.
            Columnas = arr.GetUpperBound(0);
                
            
            // A single field means the separator was not found in the record, so the record is
            // rejected.
            if (Columnas == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            //valida Numero columnas XML
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(oParamProcesar.EstructuraXML);
            // Only the first Estructura element is read; its Columna children set how many fields
            // the record must have.
            XmlNode template = doc.GetElementsByTagName("Estructura")[0];
            XmlNodeList Elements = template.SelectNodes("Columna");
           
            // With 12 columns defined and 11 fields in the record, the message reports 12 required
            // and 11 found.
            if (arr.Length != Elements.Count)
            {
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", Elements.Count, arr.Length));
            }

            switch (oParamProcesar.Accion)
            {
                case "I":
                    // Bit 1 of Opciones must be set for anything to be written. With Opciones 2,
                    // for example, the record passes the count check but nothing is inserted.
                    if ((oParamProcesar.Opciones & 1) == 1) //verifica la opcion con el chek
                    {
                        // Each field is checked by position against its column definition, and the
                        // returned value replaces the raw text in ValColumnaXML.
                        for (i = 0; i < arr.Length; i++)
                        {
                            //Validar long campos de archivo                            
                            ValColumnaXML[i] = Herramientas.ValidarxEstrucXML2(oParamProcesar.EstructuraXML, i, arr[i].ToString(),"");
                        }
                                                
                        // Positions 0 to 11 map in order to city, branch, parent, cost centre
                        // code, name, level, group flag, tree format, alternate code, zone, type
                        // and active flag.
                        InsertarCentroCosto(ValColumnaXML[0],
                                            ValColumnaXML[1],
                                            ValColumnaXML[2],
                                            ValColumnaXML[3],
                                            ValColumnaXML[4],
                                            ValColumnaXML[5],
                                            ValColumnaXML[6],
                                            ValColumnaXML[7],
                                            ValColumnaXML[8],
                                            ValColumnaXML[9],
                                            ValColumnaXML[10],
                                            ValColumnaXML[11]);
                    }
                    break;

                // Actions U, D, E and any other value return without touching the database.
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
        /// Valida Transaccion solo una vez por Empleado
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="FlagTransaccion"></param>
        public void ValidarTransaccion(string CodEmpleado, bool FlagTransaccion)
        {
            // Unless the provider is Informix, the transaction is opened before the repeat check,
            // so it has already begun when the rejection below is thrown.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.BDInformix)
                Motor.BeginTransaction();
            // A repeat of the last employee code is rejected only when the caller passes
            // FlagTransaccion as false, meaning that employee's earlier record failed. A repeat
            // with true is allowed.
            if (sFlagCodEmpleado == CodEmpleado && FlagTransaccion == false)
                throw new ApplicationException("Rechazo. Por Registros Anteriores con error del Mismo Empleado");
            if (sFlagCodEmpleado != CodEmpleado)
                FlagTransaccion = true;

            // This is reached only when no exception was thrown; the next call compares its code
            // against this stored value.
            sFlagCodEmpleado = CodEmpleado;
        }
        #endregion


        #region "Insertar"
        /// <summary>
        /// Every argument may be null or DBNull. Validation runs in parameter order, so the parent
        /// is resolved before the cost centre code it is compared to. The first failing field
        /// aborts the method before anything is written.
        /// </summary>
        public void InsertarCentroCosto(
                    object oCodciudad,
                    object oCodSucursal,
                    object oCodPadre,
                    object oCodCentroCosto,
                    object oCentroCosto,
                    object oNivel,
                    object oEsgrupo,
                    object oCodArbolFormato,
                    object oCodAlterno,
                    object oZona,
                    object oCodCentroCostoTipo,
                    object oActivo
                ) 
        {
            string CentroCosto = "", CodigoPadre = "", CodigoCentroCosto = "", Grupo = "", CodigoAlterno = "", Activo = "";
            decimal Codciudad=0, 
                CodFormatoArbol=0,
                CodSucursal = 0, 
                CodigoNivel = 0, 
                CodigoCentroCostoTipo=0;

            // The zone stays DBNull unless a valid zone is supplied, so the insert receives a
            // database null when no zone is given.
            object Codzona = DBNull.Value;

            if (oCodciudad != null && oCodciudad != System.DBNull.Value)
            {
                using (CentroCostoBD oObjeto = new CentroCostoBD(Motor))
                {
                    // Text that fails Validar.EsNumero is rejected here, before Convert.ToDecimal
                    // is reached.
                    if (!Validar.EsNumero(oCodciudad.ToString()))
                    {
                        throw new ApplicationException("El codigo de la ciudad, debe ser numerico.");
                    }
                    // The lookup returns a decimal that must equal the input. For city 15, a
                    // returned 15 accepts the city, and any other value reports the city as
                    // missing.
                    decimal result = oObjeto.ValidaCodCiudad(Convert.ToDecimal(oCodciudad));
                    if (result == Convert.ToDecimal(oCodciudad))
                    {
                        Codciudad = Convert.ToDecimal(oCodciudad);
                    }
                    else
                        throw new ApplicationException("El codigo de la ciudad no existe.");
                }

            }
            else
                throw new ApplicationException("El codigo de la ciudad es obligatorio.");

            if (oCodSucursal != null && oCodSucursal != System.DBNull.Value)
            {
                using (CentroCostoBD oObjeto = new CentroCostoBD(Motor))
                {
                    if (Validar.EsNumero(oCodSucursal.ToString()))
                    {
                        // The branch follows the same rule as the city: it is accepted only when
                        // the lookup returns the same number.
                        decimal result = oObjeto.ValidaCodSucursal(Convert.ToDecimal(oCodSucursal));
                        if (result == Convert.ToDecimal(oCodSucursal))
                        {
                            CodSucursal = Convert.ToDecimal(oCodSucursal);
                        }
                        else
                            throw new ApplicationException("El codigo de la sucursal no existe.");
                    }
                    else
                        throw new ApplicationException("El codigo de la sucursal, debe ser numerico.");
                }

            }
            else
                throw new ApplicationException("El codigo de la sucursal es obligatorio.");

            // The parent is optional and becomes an empty string when absent. When present, it
            // must already exist as a cost centre code.
            if (oCodPadre != null && oCodPadre != System.DBNull.Value)
            {
                using (CentroCostoBD oObjeto = new CentroCostoBD(Motor))
                {
                    bool result = oObjeto.ValidaCodpadreEnCodCentroCosto(Convert.ToString(oCodPadre));
                    if (result == true)
                    {
                        CodigoPadre = Convert.ToString(oCodPadre);
                    }
                    else
                    {
                        throw new ApplicationException("El codigo padre no existe.");
                    }
                }

            }
            else
                CodigoPadre = "";

            if (oCodCentroCosto != null && oCodCentroCosto != System.DBNull.Value)
            {
                using (CentroCostoBD oObjeto = new CentroCostoBD(Motor))
                {
                    // A true result means the code is already taken. A new code is also refused
                    // when it equals the parent resolved above, for example parent 100 with code
                    // 100.
                    bool result = oObjeto.ValidarDuplicidadCodCentroCosto(Convert.ToString(oCodCentroCosto));
                    if (result == true)
                    {
                        throw new ApplicationException("El codigo del centro costo ya existe.");
                    }
                    else
                        if (CodigoPadre == Convert.ToString(oCodCentroCosto))
                        {
                            throw new ApplicationException("El codigo del padre no debe ser igual al del codigo centro costo.");
                        }
                    CodigoCentroCosto = Convert.ToString(oCodCentroCosto);
                }

            }
            else
                throw new ApplicationException("El codigo del centro costo es obligatorio.");

            if (oCentroCosto != null && oCentroCosto != System.DBNull.Value)
            {
                CentroCosto = Convert.ToString(oCentroCosto);
            }
            else
                throw new ApplicationException("El centro costo es obligatorio.");

            // The level is only checked for being numeric; no lookup is made.
            if (oNivel != null && oNivel != System.DBNull.Value)
            {
                if (!Validar.EsNumero(oNivel.ToString()))
                {
                    throw new ApplicationException("El codigo del nivel educacion debe ser numerico.");
                }
                else
                    CodigoNivel = Convert.ToDecimal(oNivel);
            }
            else
                throw new ApplicationException("El nivel es obligatorio.");

            if (oEsgrupo != null && oEsgrupo != System.DBNull.Value)
            {
                // The comparison is exact and case-sensitive, so a lowercase s or an S with
                // padding is rejected.
                if (Convert.ToString(oEsgrupo).Equals("S") || Convert.ToString(oEsgrupo).Equals("N"))
                {
                    Grupo = Convert.ToString(oEsgrupo);
                }
                else
                {
                    throw new ApplicationException("El grupo no es valido, el grupo debe ser S o N");
                }
            }

            else
                throw new ApplicationException("El esgrupo es obligatorio.");

            if (oCodArbolFormato != null && oCodArbolFormato != System.DBNull.Value)
            {
                using (CentroCostoBD oObjeto = new CentroCostoBD(Motor))
                {
                    if (!Validar.EsNumero(oCodArbolFormato.ToString()))
                    {
                        throw new ApplicationException("El codigo del arbol formato, debe ser numerico.");
                    }
                    // Unlike the city and branch lookups, this one returns a bool for existence
                    // rather than echoing the code.
                    bool result = oObjeto.ValidaCodArbolFormato(Convert.ToDecimal(oCodArbolFormato));
                    if (result == true)
                    {
                        CodFormatoArbol = Convert.ToDecimal(oCodArbolFormato);
                    }
                    else
                        throw new ApplicationException("El codigo del arbol formato no existe.");
                }

            }
            else
                throw new ApplicationException("El codigo del arbol formato es obligatorio."); ;

            // The alternate code is optional, becomes an empty string when missing, and gets no
            // further checks.
            if (oCodAlterno != null && oCodAlterno != System.DBNull.Value)
            {
                CodigoAlterno = Convert.ToString(oCodAlterno);
            }
            else
                CodigoAlterno = "";

            if (oZona != null && oZona != System.DBNull.Value)
            {
                if (!Validar.EsNumero(oZona.ToString()))
                {
                    throw new ApplicationException("El codigo de la zona, debe ser numerico.");
                }
                else
                    if (Convert.ToDecimal(oZona).Equals(1) || Convert.ToDecimal(oZona).Equals(2))
                    {
                        Codzona = oZona;
                    }
                    else
                    {
                        throw new ApplicationException("El codigo de la zona no es valido, debe ser 1 o 2."); ;
                    }
            }
            else
            {
                Codzona = DBNull.Value;
            }

            if (oCodCentroCostoTipo != null && oCodCentroCostoTipo != System.DBNull.Value)
            {
                using (CentroCostoBD oObjeto = new CentroCostoBD(Motor))
                {
                    // The type code must pass the numeric check before ValidaCodCentroCostoTipo
                    // confirms that it exists.
                    if (!Validar.EsNumero(oCodCentroCostoTipo.ToString()))
                    {
                        throw new ApplicationException("El codigo del centro costo tipo, debe ser numerico.");
                    }
                    bool result = oObjeto.ValidaCodCentroCostoTipo(Convert.ToDecimal(oCodCentroCostoTipo));
                    if (result == true)
                    {
                        CodigoCentroCostoTipo = Convert.ToDecimal(oCodCentroCostoTipo);
                    }
                    else
                        throw new ApplicationException("El codigo del centro costo tipo  no existe.");
                }

            }
            else
                throw new ApplicationException("El codigo del centro costo tipo es obligatorio.");

            if (oActivo != null && oActivo != System.DBNull.Value)
            {
                // The active flag follows the same exact, case-sensitive S or N rule as the group
                // flag.
                if (Convert.ToString(oActivo).Equals("S") || Convert.ToString(oActivo).Equals("N"))
                {
                    Activo = Convert.ToString(oActivo);
                }
                else
                {
                    throw new ApplicationException("El valor del activo no es valido, debe ser S o N");
                }
            }
            else
                throw new ApplicationException("El valor del activo es obligatorio.");

            // All twelve values have passed their checks by this point. The insert takes its
            // arguments in a different order from this method, starting with the cost centre code
            // and name.
            using (CentroCostoBD oObjeto = new CentroCostoBD(Motor))
            {
                oObjeto.InsertarCentroCosto(
                    CodigoCentroCosto,
                    CentroCosto,
                    Codciudad,
                    CodSucursal,
                    CodigoPadre,
                    Grupo,
                    CodigoNivel,
                    CodFormatoArbol,
                    CodigoAlterno,
                    Codzona,
                    CodigoCentroCostoTipo,
                    Activo
                    );
            }
        }
    #endregion
    }
}
