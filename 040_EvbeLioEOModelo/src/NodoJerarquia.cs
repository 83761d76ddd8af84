/*
 * NodoJerarquia has the same shape as NodoTabla without CodAlterno. ResDataGenooo and ListCargoOOO
 * repeat ResDataGen and ListCargo, and ResDataGenooo lists NodoJerarquia nodes. CargoDepencia
 * holds code-and-name pairs, and ResponseData pairs a Cargo with an editar flag.
 */
using System.Collections.Generic;
using System.Data;

namespace EvbeLio.EO.Modelo
{
    public class NodoJerarquia
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public string Nombre { get; set; }
        public decimal Nivel { get; set; }
        public string EsGrupo { get; set; }
        public string Activa { get; set; }
        public decimal Hijos { get; set; }
        public bool HijosCargados { get; set; }
    }

    public class CargoDepencia
    {
        public string CodCargoEmpresa { get; set; }
        public string CargoEmpresa { get; set; }
    }


    public class ListCargoOOO
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
        public int Consecutivo { get; set; }
    }

    

    public class ResponseData
    {
        public bool editar { get; set; }
        public Cargo model { get; set; }
    }

   public class ResDataGenooo
    {
        public decimal registros { get; set; }
        public bool Estado { get; set; }
        public DataTable data { get; set; }
        /// <summary>
        /// Starts empty, so Lista is non-null on a new ResDataGenooo even when no nodes are added.
        /// </summary>
        public List<NodoJerarquia> Lista { get; set; } = new List<NodoJerarquia>();

    }
}
