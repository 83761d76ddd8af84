/*
 * Holds the request setup for ArchivoMovimientoContableObrifen: Inicializar stores the request
 * XML, code and flags in the fields declared here, and ResultadoParametro reads parameter values
 * back from that XML, so Inicializar has to run before any parameter is read.
 */
using System;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
public partial class ArchivoMovimientoContableObrifen : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
{

    private PeticionBD bdPeticion;
    private long CodPeticion;
    private bool bCterEspeciales;
    private bool bArchivoBase;
    private string sParamXML;

    /// <summary>
    /// Replaces any earlier PeticionBD with one built on Motor and marks the request as Proceso
    /// with 'Iniciando...'.
    /// </summary>
    public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
    {
        sParamXML = ParamXML;
        this.CodPeticion = pCodPeticion;
        this.bCterEspeciales = CterEspeciales;
        this.bArchivoBase = ArchivoBase;

        this.bCterEspeciales = CterEspeciales;
        this.bArchivoBase = ArchivoBase;

        this.bdPeticion = new PeticionBD(Motor);
        this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
    }

        /// <summary>
        /// Reloads sParamXML on each call; TipoDato 'F' yields a DateTime parsed as yyyy/MM/dd,
        /// such as 2019/03/15, and anything else yields the Valor text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string sTipoDato;

            System.Xml.XmlDocument oXMLDoc = new System.Xml.XmlDocument();
            oXMLDoc.LoadXml(sParamXML);

            System.Xml.XmlNode nodo = oXMLDoc.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode oParam = nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // A non-numeric Cod throws FormatException before Valor is read.
            iCod = decimal.Parse(oParam.SelectSingleNode("Cod").InnerText);

            //Validación Tipo de Dato, en el XML viene como Parámetro los atributos Cod, TipoDato, y Valor.
            sTipoDato = oParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                 oValor = DateTime.ParseExact( oParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = oParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
}
}
