using System;
using System.Collections.Generic;

namespace EVROLIN.NTS.MD
{
    /// <summary>
    /// Una nota del usuario (UsuarioNota_TH), con su lista de chequeo (Lista), tal como la envía y recibe NotasUsuarioPrc.
    /// </summary>
    public class Notas
    {
        public decimal CODNOTA { get; set; }
        public string USUARIO { get; set; }
        public string TITULO { get; set; }
        public string DESCRIPCION { get; set; }
        public string ANCLAR { get; set; }
        public DateTime FECHAUSUARIOINI { get; set; }
        public List<NotaListaMD> Lista { get; set; }
    }
}
