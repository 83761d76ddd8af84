namespace EvbeLio.PP.Proceso
{
    using System;
    using System.Xml;

    using EVROLIN.HG.Comun;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.FM.BD;
    using EvbeLio.FM.Modelo;
    using EvbeLio.PP.Modelo;

    /// <summary>
    /// Imports one delimited line per call with the origin data of a teacher's link, checked
    /// against the XML layout.
    /// </summary>
    public class CargarOrigenVinculacionMasivo : BasePrc, IArchivoImportacion
    {
        private ClasesGeneralesPrc prcClasesGenerales;

        private Validar validar;

        public CargarOrigenVinculacionMasivo(Motor motor)
            : base(motor)
        {
			this.prcClasesGenerales = new ClasesGeneralesPrc(this.Motor);
            this.validar = new Validar();
        }

        /// <summary>
        /// Procesa una línea de registro del archivo enviado randomizado
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            int indice = 0;
            int i = 0;

            // A record holding only the NUL character reference is rejected as empty. A trailing
            // one is stripped before deserializing.
            if (PamamXML.Contains("<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Línea vacía no se tiene en cuenta");
            else if (PamamXML.Contains(@"&#x0;</Registro>"))
                PamamXML = PamamXML.Replace(@"&#x0;</Registro>", "</Registro>");

            ParamProcesar pp = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            object[] regCampos = pp.Registro.Split(char.Parse(pp.Separador));
            object[] valores = new object[regCampos.Length];

            indice = regCampos.GetUpperBound(0);

            // A single field means the separator was not found in the record.
            if (indice == 0)
                throw new ApplicationException("La estructura no es correcta o el separador no corresponde al utilizado en el archivo");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(pp.EstructuraXML);
            XmlNode estructura = xmlDoc.GetElementsByTagName("Estructura")[0];

            XmlNodeList nodoColumnas = estructura.SelectNodes("Columna");
            if (regCampos.Length != nodoColumnas.Count)
                throw new ApplicationException(string.Format("Número de campos requeridos: '{0}'. Número de campos del registro: '{1}'", nodoColumnas.Count, regCampos.Length));

            switch (pp.Accion)
            {
                case "I":
                    {
                        // On Oracle no transaction is started here, and the commit below runs only
                        // if one is active.
                        if (this.Motor.Certificado.TipoBD != EnumTipoBD.Oracle) this.Motor.BeginTransaction();
                        for (i = 0; i < regCampos.Length; i++)
                            valores[i] = this.validar.ValidarxEstrucXML(pp.EstructuraXML, i, regCampos[i].ToString());
                        
                        // Positions 0 and 6 to 10 are required. Positions 1 to 5 may be DBNull and
                        // then reach Insertar as empty strings.
                        this.ValidarDBNull(valores[0], "El campo Número de Vinculación es obligatorio.");
                        this.ValidarDBNull(valores[6], "El campo nivel de Situado Fiscal es obligatorio.");
                        this.ValidarDBNull(valores[7], "El campo Tipo vinculación es obligatorio.");
                        this.ValidarDBNull(valores[8], "El campo Norma Vinculación es obligatorio.");
                        this.ValidarDBNull(valores[9], "El campo Régimen Cesantías GALBEDEX es obligatorio.");
                        this.ValidarDBNull(valores[10], "El campo Con Pasivo GALBEDEX es obligatorio.");

                        //Numero_Vinculacion: Corresponde a los 10 digitos de identificación del empleado
                        //Codigo_documento: Corresponde a al campo 1 de la estructura del cuenta Docente teniendo prioridad en la cédula de ciudadania. (En este caso ingresar 1)
                        //Numero_documento: Corresponde al numero de identificación (se puede repetir)
                        //Identificacion_Fondo_Moderación: Corresponde a al campo 3 de la estructura del cuenta Docente
                        //NIVEL_SITUADO_FISCAL: Corresponde a al campo 6 de la estructura del cuenta Docente 
                        //TIPO_ACTO_VINCULACION: Corresponde a al campo 7 de la estructura del cuenta Docente
                        //NORMA_ACTO_VINCULACION: Corresponde a al campo 8 de la estructura del cuenta Docente
                        //REGIMEN_CESANTIAS_GALBEDEX: Corresponde a al campo 9 de la estructura del cuenta Docente
                        //CON_PASIVO-GALBEDEX:  Corresponde a al campo 10 de la estructura del cuenta Docente

                        using (DocentePrc docPrc = new DocentePrc(this.Motor))
                        {
                            // Position 0 must convert to decimal, or Convert.ToDecimal throws.
                            docPrc.Insertar(Convert.ToDecimal(valores[0]), valores[1].ToString(), valores[2].ToString(), valores[3].ToString(), valores[4].ToString(), valores[5].ToString(), valores[6].ToString(), valores[7].ToString(), valores[8].ToString(), valores[9].ToString(), valores[10].ToString(), null);
                        }

                        if (this.Motor.TransaccionActiva)
                            this.Motor.CommitTransaction();
                    }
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
        /// Only DBNull.Value is rejected. A null reference passes this check.
        /// </summary>
        private void ValidarDBNull(object valor, string mensaje)
        {
            if (valor == DBNull.Value)
                throw new ApplicationException(mensaje);
        }
    }
}
