using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Información del empleado que se porta desde la entidad de origen (017 PortabilidadPrc.ObtenerInfoDeEntidadOrigen la
    /// llena desde el web service y ProcesarSolicitud la importa; 055 la guarda en Session["PPPortabilidadInfo"]).
    /// Las listas empiezan vacías: la respuesta puede omitirlas.
    /// </summary>
    public class PortabilidadE
    {
        public decimal CodPortabilidadSolicitud { get; set; }
        public FendaNo.Modelo.PP.TO.Empleado_MPP_TO Empleado { get; set; }
        public EvbeLio.FM.Modelo.Direccion_MTH Direccion { get; set; }
        public List<Academica_MPP> Academica { get; set; } = new List<Academica_MPP>();
        public List<Familiar_MPP> Familiar { get; set; } = new List<Familiar_MPP>();
        public List<FendaNo.Modelo.PE.PEParticular.Docente_MPP> Docente { get; set; } = new List<FendaNo.Modelo.PE.PEParticular.Docente_MPP>();
        public List<EvbeLio.GE.Modelo.EscalafonHistoria_MGE> EscalafonHistoria { get; set; } = new List<EvbeLio.GE.Modelo.EscalafonHistoria_MGE>();
        public List<Vinculacion_MPP> Vinculacion { get; set; } = new List<Vinculacion_MPP>();
        public List<VinculacionDet_MPP> VinculacionDet { get; set; } = new List<VinculacionDet_MPP>();
    }
}
