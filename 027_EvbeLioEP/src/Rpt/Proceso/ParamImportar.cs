using System;

namespace EvbeLio.Rpt.Proceso
{
    /// <summary>
    /// Parametros de una importacion de archivo encolada (tipo IMP): los guarda ImportarDatosFltUC con
    /// Xml.Serializar y el EP los lee con Xml.Deserializar para ImportarDatosPrc.Inicializar.
    /// </summary>
    [Serializable]
    public class ParamImportar
    {
        public long CodArchivo { get; set; }

        public string Separador { get; set; }

        public string Accion { get; set; }

        public string CodProcesoGrupo { get; set; }

        public string Item { get; set; }

        public string ParamOpcionalesXML { get; set; }

        public ParamImportar()
        {
        }

        public ParamImportar(long CodArchivo, string Separador, string Accion, string CodProcesoGrupo, string Item, string ParamOpcionalesXML)
        {
            this.CodArchivo = CodArchivo;
            this.Separador = Separador;
            this.Accion = Accion;
            this.CodProcesoGrupo = CodProcesoGrupo;
            this.Item = Item;
            this.ParamOpcionalesXML = ParamOpcionalesXML;
        }
    }
}
