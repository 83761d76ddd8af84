using System;
using System.Linq;
using EvbeLio.CL.BD;
using EvbeLio.PP.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Xml;




namespace EvbeLio.CL.Proceso
{
    public class NovedadesRetroactivoPrc: BasePrc, IArchivoImportacion
    {
        #region NovedadesRetroactivoPrc
                
        /// <summary>
        /// Converts each raw field according to its column definition in the structure XML.
        /// </summary>
        Validar Herramientas;

        /// <summary>
        /// Used only to confirm that the vinculacion exists.
        /// </summary>
        private VinculacionBD  vinculacionDB;
        private NovRetroactivoBD novRetroactivoBD;
        /// <summary>
        /// Supplies the latest historic liquidation date, which is stored on inserted rows.
        /// </summary>
        private AdministracionPuntosBD administracionPuntosBD;
        

        #region NovedadesRetroactivoPrc

        /// <summary>
        /// All three data helpers share this instance's Motor and are disposed with it.
        /// </summary>
        public NovedadesRetroactivoPrc(Motor MotorBD)
            : base(MotorBD)
        {
             
            Herramientas = new Validar();
            vinculacionDB = new  VinculacionBD (Motor);
            novRetroactivoBD = new NovRetroactivoBD(Motor);
            administracionPuntosBD = new AdministracionPuntosBD(Motor);

        }
        #endregion NovedadesRetroactivoPrc

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                vinculacionDB.Dispose();
                novRetroactivoBD.Dispose();
                administracionPuntosBD.Dispose();
                

            }

            vinculacionDB = null;
            novRetroactivoBD = null;
            administracionPuntosBD=null;
            // Call base class implementation.
            base.Dispose(disposing);
        }
        #endregion
        #endregion NovedadesRetroactivoPrc

        #region IArchivoImportacion Members

        /// <summary>
        /// Unlike the payroll importers, this method does not treat empty lines specially and opens
        /// no transaction. Every field is validated with an empty identifier.
        /// </summary>
        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            int Index = 0,
            i = 0;

            //Recupera los parametros necesarios
            ParamProcesar Param = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), ParamXML);
            object[] sValoresCampos, oValorCampo;
            XmlDocument oXmlDocument;
            XmlNode oItem;
            XmlNodeList oItemList;

            //// Separa los valores de los campos
            sValoresCampos = Param.Registro.Split( char.Parse(Param.Separador));
            oValorCampo = new object[sValoresCampos.Length];
            // An upper bound of 0 means the separator was not found, because the split produced a
            // single field.
            Index = sValoresCampos.GetUpperBound(0);
            if (Index == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            oXmlDocument = new XmlDocument();
            oXmlDocument.LoadXml(Param.EstructuraXML);
            oItem = oXmlDocument.GetElementsByTagName("Estructura")[0];
            oItemList = oItem.SelectNodes("Columna");

            // Positions in ProcesarLinea are fixed, so the line must carry exactly one field per
            // Columna node.
            if (sValoresCampos.Length != oItemList.Count)
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'",
                    oItemList.Count, sValoresCampos.Length));
            
            //Mapea la Columnas 
            for (i = 0; i < sValoresCampos.Length; i++)
            {
              oValorCampo[i] = Herramientas.ValidarxEstrucXML2(Param.EstructuraXML, i, sValoresCampos[i].ToString(), "");
            }

            // The batch action must be "I" or "U" for the line to be processed, and any other
            // value throws.
            switch (Param.Accion)
           {
                case "I":
                   ProcesarLinea(oValorCampo, Param.Accion);
               break;

               case "U":
                    ProcesarLinea(oValorCampo, Param.Accion);
                    break;
                    default:
                        throw new ApplicationException("La accion (I o U) no es válido");
           }
               
           

        }
        #endregion IArchivoImportacion Members
        #region PrivateMethods
        /// <summary>
        /// Positions 0 to 9 are read in order. Positions 5 to 7 become DBNull when empty, so the
        /// database receives a null instead of an empty string. The branches below are chosen from
        /// the line's action column at position 9, compared case-insensitively.
        /// </summary>
        private void ProcesarLinea(object[] oDatos, string sAccion)
        {
            object _numvinculacion = oDatos[0];
            object _secuencianovretro = oDatos[1];
            object _fechainicio = oDatos[2];
            object _fechafinal = oDatos[3];
            object _fechaliquidacion = oDatos[4];
            object _valorfijo = string.IsNullOrEmpty(oDatos[5].ToString()) ? DBNull.Value : oDatos[5];
            object _porcentaje = string.IsNullOrEmpty(oDatos[6].ToString()) ? DBNull.Value : oDatos[6];
            object _nveces = string.IsNullOrEmpty(oDatos[7].ToString()) ? DBNull.Value : oDatos[7];
            object _estado = oDatos[8];
            object _accion = oDatos[9];
            if (_numvinculacion == null || string.IsNullOrEmpty(_numvinculacion.ToString()))
                throw new ApplicationException("Código de Empleado o Funcionario es requerido");
            // The vinculacion is cast to decimal here and in every later call. An empty result
            // means it does not exist.
            if (string.IsNullOrEmpty(vinculacionDB.ValidarVinculacion((decimal)_numvinculacion)))
                throw new ApplicationException("Código de Empleado NO valido, el código no existe en la base de datos / Funcionario no existe en la base de datos.");
                

            // For a new row, no other retroactive sequence may still be in progress, and the line
            // must leave the sequence and liquidation date empty. Estado may be empty or "P".
            if (_accion.ToString().ToUpper().Equals("I"))
            {
                //Validacion de que haya  NORestro
                if (novRetroactivoBD.ValidaTotalNovRetroactivoEnProceso ((decimal )_numvinculacion ,null)!=decimal.Zero )
                          throw new ApplicationException("Existe otra secuencia de novedad retroactivo en estado P");
                //Validacion de Secuecia
                if (!string.IsNullOrEmpty(_secuencianovretro.ToString()))
                    throw new ApplicationException(string.Format("Secuencia, accion({0}), Dato Esperado: Nulo o Sin Dato, Valor Enviado: {1}", _accion, _secuencianovretro));

                // An empty Estado is allowed here because the insert always writes "P".
                if (!string.IsNullOrEmpty(_estado.ToString()))
                    if (!_estado.ToString().ToUpper().Equals("P"))
                        throw new ApplicationException(string.Format("Estado, DatoEsperado: P, Valor Enviado: {0}", _estado));

                if (!string.IsNullOrEmpty(_fechaliquidacion.ToString()))
                    throw new ApplicationException(string.Format("Fecha Liquidación, accion({0}), Dato Esperado: Nulo o Sin Dato, Valor Enviado: {1}", _accion, _fechaliquidacion));
                
            }


            // An update must name an existing sequence, give Estado "H" or "P" and supply a
            // liquidation date.
            if (_accion.ToString().ToUpper().Equals("U"))
            {
                if (_secuencianovretro == null || string.IsNullOrEmpty(_secuencianovretro.ToString()))
                    throw new ApplicationException("Secuencia Novedad Retroactivo es requerido");
                else
                {
                    //Validacion de secuencia de tabla NoRetro
                    if (string.IsNullOrEmpty(novRetroactivoBD.ValidaExistenciaNovRetroactivo((decimal)_numvinculacion,  (decimal)_secuencianovretro)))
                        throw new ApplicationException(string.Format("No existe registro en la Tabla NOVRETROACTIVO, NumVinculacion: {0} SecuenciaNovRetroactivo: {1} ", _numvinculacion, _secuencianovretro));
                                    
                }
                if (_estado == null || string.IsNullOrEmpty(_estado.ToString()))
                    throw new ApplicationException("Estado es requerido");
                else
                {
                    if (!_estado.ToString().ToUpper().Equals("P") && !_estado.ToString().ToUpper().Equals("H"))
                    throw new ApplicationException(string.Format("Estado, DatoEsperado: H o P, Valor Enviado: {0}", _estado));
                }

                if (_fechaliquidacion == null || string.IsNullOrEmpty(_fechaliquidacion.ToString()))
                    throw new ApplicationException("Fecha Liquidación es requerido");
            }

            
            if (_fechainicio == null || string.IsNullOrEmpty(_fechainicio.ToString()))
                throw new ApplicationException("Fecha Inicial es requerido");
            if (_fechafinal == null || string.IsNullOrEmpty(_fechafinal.ToString()))
                throw new ApplicationException("Fecha Final es requerido");

         
            //Parametros en Oper -para saber si inserta o actualiza
            if (_accion.ToString().ToUpper().Equals("I"))
            {
                //Obtiene la siguiente secuencia novretro
                decimal Secuencia = Motor.SecuenciaCodigo("NovRetroactivo_TCL", "NumVinculacion", "SecuenciaNovRetroactivo", (decimal)_numvinculacion);
                //Obtiene la fecha maxima de liquidacion historica
                DateTime FechaLiquidacionHistorica = administracionPuntosBD.MaxFechaLiqHistorica((decimal)_numvinculacion);
                //Inserta registro
                novRetroactivoBD.InsertarNovRetroactivoCargeMasivo((decimal)_numvinculacion, Secuencia, _fechainicio, _fechafinal,
                    FechaLiquidacionHistorica,
                    _valorfijo,_porcentaje,_nveces,"P");
            }
            // The update writes the line's own Estado and liquidation date, which were validated
            // above.
            if (_accion.ToString().ToUpper().Equals("U"))
            {
                novRetroactivoBD.ActializarNovRetroactivoCargeMasivo((decimal)_numvinculacion, (decimal)_secuencianovretro, _fechainicio, _fechafinal,
                                                                     _fechaliquidacion, _valorfijo,_porcentaje,_nveces, (string)_estado);
            }
            

           
        }

        #endregion PrivateMethods




    }
}
