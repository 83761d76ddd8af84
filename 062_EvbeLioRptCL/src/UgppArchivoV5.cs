/*
 * A report generator's constructor builds its helpers, and Inicializar stores the request's XML
 * parameters and flags and marks the request as in process. ResultadoParametro reads one typed
 * value from that XML. Ejecutar(object) runs the parameterless Ejecutar overload. Inicializar
 * should be called before ResultadoParametro so that _paramXML holds the request XML.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using System.Security.Cryptography;
using EvbeLio.CL.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Realiza el calculo del valores historicos
    /// Fecha de Creacion: 10 de Febrero de 2017
    /// </summary>
    public partial class UgppArchivoV5 : BaseBD, IArchivosPLanos
    {
        #region Contructores
        private IDbConnection _connection;
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Constructor
        /// </summary>
        public UgppArchivoV5(Motor motor)
            : base(motor)
        {
            // The helpers are built from the same motor, so they share its settings; bdPeticion is
            // created again in Inicializar.
            prcHerramientas = new HerramientasReportes(motor);
            bdPeticion = new PeticionBD(motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// Inicializa los valores del proceso
        /// </summary>
        /// <param name="ParamXML">Parametro enviado</param>
        /// <param name="CodPeticion">Peticion</param>
        public void Inicializar(string ParamXML, long CodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Kept as raw text; ResultadoParametro parses it again on each call.
            _paramXML = ParamXML;
            _codPeticion = CodPeticion;
            this._cterEspeciales = CterEspeciales;
            this._archivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            // The request is set to the process state with the message "Iniciando..." before any
            // other work, so its state already changes at initialization.
            bdPeticion.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        #region Capa Datos INFORMACION
        private DataTable dt;
        
        #endregion
        #region Capa de Datos CONEXIONES
        //Booleana que dice si el archivo seleccionado es generado a partir del anterior modificado
        //ID numerico de la peticion
        private string _paramXML = "";
        private bool _archivoBase = false;
        private long _codPeticion = 0;
        private bool _cterEspeciales = false;
        //Conexiones necesarias
        IDbConnection cnBD0;
        IDbConnection cnBD1;
        IDbConnection cnBD2;
        IDbConnection cnBD3;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// These lists start empty with each instance and are not filled by the members here.
        /// </summary>
        List<InfoDatosAportante_M> _InfoDatosAportanteLista = new List<InfoDatosAportante_M>();
        List<InfoDatosConceptos_M> _InfoDatosConceptos_M = new List<InfoDatosConceptos_M>();
        List<InfoDatosNomina_M> _InfoDatosNomina_M = new List<InfoDatosNomina_M>();
        List<InfoDatosEmpresa_M> _InfoDatosEmpresa_M = new List<InfoDatosEmpresa_M>();
        /// <summary>
        /// Obtiene el valor de los parametros
        /// </summary>
        private object ResultadoParametro(int index)
        {
            // index is the zero-based position of a Param node under Params in the first
            // PeticionReporte element; an index past the last Param gives a null node and the next
            // line fails.
            XmlDocument prmXML = new XmlDocument();
            prmXML.LoadXml(_paramXML);
            XmlNode nPeticionReport = prmXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nparametro = nPeticionReport.SelectSingleNode("Params").SelectNodes("Param")[index];
            string tipoDato = nparametro.SelectSingleNode("TipoDato").InnerText.ToString();
            string sValor = nparametro.SelectSingleNode("Valor").InnerText;
            // A blank Valor is returned as the string itself, even when TipoDato is "F", so
            // callers may get a string instead of a DateTime.
            if (string.IsNullOrWhiteSpace(sValor))
                return sValor;
            else
                if(tipoDato=="F")
                    return DateTime.ParseExact(nparametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
                else
                    return nparametro.SelectSingleNode("Valor").InnerText;
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Raliza el preoceso y crea los archivos de consulta
        /// </summary>
        public void Ejecutar(object o)
        {
            // The object argument is ignored; this overload lets the work be started through a
            // callback that passes one object.
            Ejecutar();

            
        }
            #endregion
    }
}
