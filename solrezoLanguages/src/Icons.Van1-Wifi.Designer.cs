#pragma warning disable 1591

namespace _solrezo.Languages {
    /// <summary>
    ///   Uma classe de recurso fortemente tipada para localizar cadeias de caracteres, etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    internal partial class Icons {

        internal static string Van1_2D_png {
            get {
                return ResourceManager.GetString("Van1_2D.png", resourceCulture);
            }
        }

        internal static string Van1_3D_png {
            get {
                return ResourceManager.GetString("Van1_3D.png", resourceCulture);
            }
        }

        internal static string Van1_Line_png {
            get {
                return ResourceManager.GetString("Van1_Line.png", resourceCulture);
            }
        }

        internal static string Van1_Mono_png {
            get {
                return ResourceManager.GetString("Van1_Mono.png", resourceCulture);
            }
        }

        internal static string Veiculos {
            get {
                return ResourceManager.GetString("Veiculos", resourceCulture);
            }
        }

        internal static string Viatura_2D_png {
            get {
                return ResourceManager.GetString("Viatura_2D.png", resourceCulture);
            }
        }

        internal static string Viatura_3D_png {
            get {
                return ResourceManager.GetString("Viatura_3D.png", resourceCulture);
            }
        }

        internal static string Viatura_Line_png {
            get {
                return ResourceManager.GetString("Viatura_Line.png", resourceCulture);
            }
        }

        internal static string Viatura_Mono_png {
            get {
                return ResourceManager.GetString("Viatura_Mono.png", resourceCulture);
            }
        }

        internal static string Video_2D_png {
            get {
                return ResourceManager.GetString("Video_2D.png", resourceCulture);
            }
        }
        
        internal static string Video_3D_png {
            get {
                return ResourceManager.GetString("Video_3D.png", resourceCulture);
            }
        }
        
        internal static string Video_Line_png {
            get {
                return ResourceManager.GetString("Video_Line.png", resourceCulture);
            }
        }
        
        internal static string Video_Mono_png {
            get {
                return ResourceManager.GetString("Video_Mono.png", resourceCulture);
            }
        }

        internal static string Vigilante_F_2D_png {
            get {
                return ResourceManager.GetString("Vigilante_F_2D.png", resourceCulture);
            }
        }
        
        internal static string Vigilante_F_3D_png {
            get {
                return ResourceManager.GetString("Vigilante_F_3D.png", resourceCulture);
            }
        }
        
        internal static string Vigilante_F_Line_png {
            get {
                return ResourceManager.GetString("Vigilante_F_Line.png", resourceCulture);
            }
        }
        
        internal static string Vigilante_F_Mono_png {
            get {
                return ResourceManager.GetString("Vigilante_F_Mono.png", resourceCulture);
            }
        }

        internal static string Vigilante_M_2D_png {
            get {
                return ResourceManager.GetString("Vigilante_M_2D.png", resourceCulture);
            }
        }
        
        internal static string Vigilante_M_3D_png {
            get {
                return ResourceManager.GetString("Vigilante_M_3D.png", resourceCulture);
            }
        }
        
        internal static string Vigilante_M_Line_png {
            get {
                return ResourceManager.GetString("Vigilante_M_Line.png", resourceCulture);
            }
        }
        
        internal static string Vigilante_M_Mono_png {
            get {
                return ResourceManager.GetString("Vigilante_M_Mono.png", resourceCulture);
            }
        }

        internal static string Virus_2D_png {
            get {
                return ResourceManager.GetString("Virus_2D.png", resourceCulture);
            }
        }
        
        internal static string Virus_3D_png {
            get {
                return ResourceManager.GetString("Virus_3D.png", resourceCulture);
            }
        }
        
        internal static string Virus_Line_png {
            get {
                return ResourceManager.GetString("Virus_Line.png", resourceCulture);
            }
        }
        
        internal static string Virus_Mono_png {
            get {
                return ResourceManager.GetString("Virus_Mono.png", resourceCulture);
            }
        }

        internal static string Webcam_2D_png {
            get {
                return ResourceManager.GetString("Webcam_2D.png", resourceCulture);
            }
        }
        
        internal static string Webcam_3D_png {
            get {
                return ResourceManager.GetString("Webcam_3D.png", resourceCulture);
            }
        }
        
        internal static string Webcam_Line_png {
            get {
                return ResourceManager.GetString("Webcam_Line.png", resourceCulture);
            }
        }
        
        internal static string Webcam_Mono_png {
            get {
                return ResourceManager.GetString("Webcam_Mono.png", resourceCulture);
            }
        }

        internal static string Wifi_2D_png {
            get {
                return ResourceManager.GetString("Wifi_2D.png", resourceCulture);
            }
        }
        
        internal static string Wifi_3D_png {
            get {
                return ResourceManager.GetString("Wifi_3D.png", resourceCulture);
            }
        }
        
        internal static string Wifi_Line_png {
            get {
                return ResourceManager.GetString("Wifi_Line.png", resourceCulture);
            }
        }
        
        internal static string Wifi_Mono_png {
            get {
                return ResourceManager.GetString("Wifi_Mono.png", resourceCulture);
            }
        }
    }
}
