/*
 * Tree node that refers to itself through Parent and the Children list, with a nullable ParentID.
 * No code in the class keeps ParentID, Parent and Children in agreement.
 */
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    public class CargosArbolE
    {
        public int ID { get; set; }
        public int? ParentID { get; set; }
        public string Name { get; set; }
        public bool Checked { get; set; }
        public int OrderNumber { get; set; }
        public long? Population { get; set; }
        public string FlagUrl { get; set; }
        public virtual CargosArbolE Parent { get; set; }
        public virtual List<CargosArbolE> Children { get; set; }
    }
}
