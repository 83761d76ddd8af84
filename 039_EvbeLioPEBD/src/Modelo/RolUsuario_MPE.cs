using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class RolUsuario_MPE
    {
        public string ROL { get; set; }
        public string USUARIO { get; set; }
    }
}
