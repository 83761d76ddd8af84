namespace FendaNo.Modelo.PE;

public class PrestacionTiempoAuxilio_MVPE
{
    public decimal CODPRESTACION { get; set; }
    public DateTime FECHAESTADO { get; set; }

    /*TIPOS DE PRESTACIONES*/
    public decimal CODTIPOPRESTACION { get; set;  }
    public string TIPOPRESTACION { get; set;  }

    /*TIPOS DE TRAMITES*/
    public decimal CODTIPOTRAMITE { get; set;  }
    public string TIPOTRAMITE { get; set;  }

    /*ESTADO DE LA SOLICITUD*/
    public decimal CODESTADOPRESTACION { get; set; }
    public string ESTADOPRESTACION { get; set; }

    /*ESTADO DEL TIEMPO POR FECHA DEL ESTADO DE LA SOLICITUD*/
    public decimal? CODESTADOTIEMPO { get; set; }
    public DateTime? FECHATIEMPOXESTADO { get; set; }
    public string ESTADOTIEMPO { get; set; }
}
