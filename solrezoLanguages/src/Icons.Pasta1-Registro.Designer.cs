namespace _solrezo.Languages {
    internal partial class Icons {
        
        internal static string Pasta1_Line_png {
            get {
                return ResourceManager.GetString("Pasta1_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta1_Mono_png {
            get {
                return ResourceManager.GetString("Pasta1_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta10_2D_png {
            get {
                return ResourceManager.GetString("Pasta10_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta10_3D_png {
            get {
                return ResourceManager.GetString("Pasta10_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta10_Line_png {
            get {
                return ResourceManager.GetString("Pasta10_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta10_Mono_png {
            get {
                return ResourceManager.GetString("Pasta10_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta2_2D_png {
            get {
                return ResourceManager.GetString("Pasta2_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta2_3D_png {
            get {
                return ResourceManager.GetString("Pasta2_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta2_Line_png {
            get {
                return ResourceManager.GetString("Pasta2_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta2_Mono_png {
            get {
                return ResourceManager.GetString("Pasta2_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta3_2D_png {
            get {
                return ResourceManager.GetString("Pasta3_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta3_3D_png {
            get {
                return ResourceManager.GetString("Pasta3_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta3_Line_png {
            get {
                return ResourceManager.GetString("Pasta3_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta3_Mono_png {
            get {
                return ResourceManager.GetString("Pasta3_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta4_2D_png {
            get {
                return ResourceManager.GetString("Pasta4_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta4_3D_png {
            get {
                return ResourceManager.GetString("Pasta4_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta4_Line_png {
            get {
                return ResourceManager.GetString("Pasta4_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta4_Mono_png {
            get {
                return ResourceManager.GetString("Pasta4_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta5_2D_png {
            get {
                return ResourceManager.GetString("Pasta5_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta5_3D_png {
            get {
                return ResourceManager.GetString("Pasta5_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta5_Line_png {
            get {
                return ResourceManager.GetString("Pasta5_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta5_Mono_png {
            get {
                return ResourceManager.GetString("Pasta5_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta6_2D_png {
            get {
                return ResourceManager.GetString("Pasta6_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta6_3D_png {
            get {
                return ResourceManager.GetString("Pasta6_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta6_Line_png {
            get {
                return ResourceManager.GetString("Pasta6_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta6_Mono_png {
            get {
                return ResourceManager.GetString("Pasta6_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta7_2D_png {
            get {
                return ResourceManager.GetString("Pasta7_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta7_3D_png {
            get {
                return ResourceManager.GetString("Pasta7_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta7_Line_png {
            get {
                return ResourceManager.GetString("Pasta7_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta7_Mono_png {
            get {
                return ResourceManager.GetString("Pasta7_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta8_2D_png {
            get {
                return ResourceManager.GetString("Pasta8_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta8_3D_png {
            get {
                return ResourceManager.GetString("Pasta8_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta8_Line_png {
            get {
                return ResourceManager.GetString("Pasta8_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta8_Mono_png {
            get {
                return ResourceManager.GetString("Pasta8_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta9_2D_png {
            get {
                return ResourceManager.GetString("Pasta9_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta9_3D_png {
            get {
                return ResourceManager.GetString("Pasta9_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta9_Line_png {
            get {
                return ResourceManager.GetString("Pasta9_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta9_Mono_png {
            get {
                return ResourceManager.GetString("Pasta9_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pastas {
            get {
                return ResourceManager.GetString("Pastas", resourceCulture);
            }
        }
        
        internal static string Peixe_2D_png {
            get {
                return ResourceManager.GetString("Peixe_2D.png", resourceCulture);
            }
        }
        
        internal static string Peixe_3D_png {
            get {
                return ResourceManager.GetString("Peixe_3D.png", resourceCulture);
            }
        }
        
        internal static string Peixe_Line_png {
            get {
                return ResourceManager.GetString("Peixe_Line.png", resourceCulture);
            }
        }
        
        internal static string Peixe_Mono_png {
            get {
                return ResourceManager.GetString("Peixe_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pen_Drive_2D_png {
            get {
                return ResourceManager.GetString("Pen_Drive_2D.png", resourceCulture);
            }
        }
        
        internal static string Pen_Drive_3D_png {
            get {
                return ResourceManager.GetString("Pen_Drive_3D.png", resourceCulture);
            }
        }
        
        internal static string Pen_Drive_Line_png {
            get {
                return ResourceManager.GetString("Pen_Drive_Line.png", resourceCulture);
            }
        }
        
        internal static string Pen_Drive_Mono_png {
            get {
                return ResourceManager.GetString("Pen_Drive_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pen_Drive1_2D_png {
            get {
                return ResourceManager.GetString("Pen_Drive1_2D.png", resourceCulture);
            }
        }
        
        internal static string Pen_Drive1_3D_png {
            get {
                return ResourceManager.GetString("Pen_Drive1_3D.png", resourceCulture);
            }
        }
        
        internal static string Pen_Drive1_Line_png {
            get {
                return ResourceManager.GetString("Pen_Drive1_Line.png", resourceCulture);
            }
        }
        
        internal static string Pen_Drive1_Mono_png {
            get {
                return ResourceManager.GetString("Pen_Drive1_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pericia_2D_png {
            get {
                return ResourceManager.GetString("Pericia_2D.png", resourceCulture);
            }
        }
        
        internal static string Pericia_3D_png {
            get {
                return ResourceManager.GetString("Pericia_3D.png", resourceCulture);
            }
        }
        
        internal static string Pericia_Line_png {
            get {
                return ResourceManager.GetString("Pericia_Line.png", resourceCulture);
            }
        }
        
        internal static string Pericia_Mono_png {
            get {
                return ResourceManager.GetString("Pericia_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Algemada_F_2D_png {
            get {
                return ResourceManager.GetString("Pessoa_Algemada_F_2D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Algemada_F_3D_png {
            get {
                return ResourceManager.GetString("Pessoa_Algemada_F_3D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Algemada_F_Line_png {
            get {
                return ResourceManager.GetString("Pessoa_Algemada_F_Line.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Algemada_F_Mono_png {
            get {
                return ResourceManager.GetString("Pessoa_Algemada_F_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Algemada_M_2D_png {
            get {
                return ResourceManager.GetString("Pessoa_Algemada_M_2D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Algemada_M_3D_png {
            get {
                return ResourceManager.GetString("Pessoa_Algemada_M_3D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Algemada_M_Line_png {
            get {
                return ResourceManager.GetString("Pessoa_Algemada_M_Line.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Algemada_M_Mono_png {
            get {
                return ResourceManager.GetString("Pessoa_Algemada_M_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fantasma_Homem_2D_png {
            get {
                return ResourceManager.GetString("Pessoa_Fantasma_Homem_2D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fantasma_Homem_3D_png {
            get {
                return ResourceManager.GetString("Pessoa_Fantasma_Homem_3D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fantasma_Homem_Line_png {
            get {
                return ResourceManager.GetString("Pessoa_Fantasma_Homem_Line.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fantasma_Homem_Mono_png {
            get {
                return ResourceManager.GetString("Pessoa_Fantasma_Homem_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fantasma_Mulher_2D_png {
            get {
                return ResourceManager.GetString("Pessoa_Fantasma_Mulher_2D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fantasma_Mulher_3D_png {
            get {
                return ResourceManager.GetString("Pessoa_Fantasma_Mulher_3D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fantasma_Mulher_Line_png {
            get {
                return ResourceManager.GetString("Pessoa_Fantasma_Mulher_Line.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fantasma_Mulher_Mono_png {
            get {
                return ResourceManager.GetString("Pessoa_Fantasma_Mulher_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fugindo_F_2D_png {
            get {
                return ResourceManager.GetString("Pessoa_Fugindo_F_2D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fugindo_F_3D_png {
            get {
                return ResourceManager.GetString("Pessoa_Fugindo_F_3D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fugindo_F_Line_png {
            get {
                return ResourceManager.GetString("Pessoa_Fugindo_F_Line.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fugindo_F_Mono_png {
            get {
                return ResourceManager.GetString("Pessoa_Fugindo_F_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fugindo_M_2D_png {
            get {
                return ResourceManager.GetString("Pessoa_Fugindo_M_2D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fugindo_M_3D_png {
            get {
                return ResourceManager.GetString("Pessoa_Fugindo_M_3D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fugindo_M_Line_png {
            get {
                return ResourceManager.GetString("Pessoa_Fugindo_M_Line.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Fugindo_M_Mono_png {
            get {
                return ResourceManager.GetString("Pessoa_Fugindo_M_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Laranja_Homem_2D_png {
            get {
                return ResourceManager.GetString("Pessoa_Laranja_Homem_2D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Laranja_Homem_3D_png {
            get {
                return ResourceManager.GetString("Pessoa_Laranja_Homem_3D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Laranja_Homem_Line_png {
            get {
                return ResourceManager.GetString("Pessoa_Laranja_Homem_Line.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Laranja_Homem_Mono_png {
            get {
                return ResourceManager.GetString("Pessoa_Laranja_Homem_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Laranja_Mulher_2D_png {
            get {
                return ResourceManager.GetString("Pessoa_Laranja_Mulher_2D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Laranja_Mulher_3D_png {
            get {
                return ResourceManager.GetString("Pessoa_Laranja_Mulher_3D.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Laranja_Mulher_Line_png {
            get {
                return ResourceManager.GetString("Pessoa_Laranja_Mulher_Line.png", resourceCulture);
            }
        }
        
        internal static string Pessoa_Laranja_Mulher_Mono_png {
            get {
                return ResourceManager.GetString("Pessoa_Laranja_Mulher_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pessoas {
            get {
                return ResourceManager.GetString("Pessoas", resourceCulture);
            }
        }
        
        internal static string Pilha_Moeda_2D_png {
            get {
                return ResourceManager.GetString("Pilha_Moeda_2D.png", resourceCulture);
            }
        }
        
        internal static string Pilha_Moeda_3D_png {
            get {
                return ResourceManager.GetString("Pilha_Moeda_3D.png", resourceCulture);
            }
        }
        
        internal static string Pilha_Moeda_Line_png {
            get {
                return ResourceManager.GetString("Pilha_Moeda_Line.png", resourceCulture);
            }
        }
        
        internal static string Pilha_Moeda_Mono_png {
            get {
                return ResourceManager.GetString("Pilha_Moeda_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pistola_2D_png {
            get {
                return ResourceManager.GetString("Pistola_2D.png", resourceCulture);
            }
        }
        
        internal static string Pistola_3D_png {
            get {
                return ResourceManager.GetString("Pistola_3D.png", resourceCulture);
            }
        }
        
        internal static string Pistola_Line_png {
            get {
                return ResourceManager.GetString("Pistola_Line.png", resourceCulture);
            }
        }
        
        internal static string Pistola_Mono_png {
            get {
                return ResourceManager.GetString("Pistola_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pistola1_3D_png {
            get {
                return ResourceManager.GetString("Pistola1_3D.png", resourceCulture);
            }
        }
        
        internal static string Pistola1_3D_png1 {
            get {
                return ResourceManager.GetString("Pistola1_3D.png1", resourceCulture);
            }
        }
        
        internal static string Pistola1_Line_png {
            get {
                return ResourceManager.GetString("Pistola1_Line.png", resourceCulture);
            }
        }
        
        internal static string Pistola1_Mono_png {
            get {
                return ResourceManager.GetString("Pistola1_Mono.png", resourceCulture);
            }
        }
        
        internal static string Placa_PCI_2D_png {
            get {
                return ResourceManager.GetString("Placa_PCI_2D.png", resourceCulture);
            }
        }
        
        internal static string Placa_PCI_3D_png {
            get {
                return ResourceManager.GetString("Placa_PCI_3D.png", resourceCulture);
            }
        }
        
        internal static string Placa_PCI_Line_png {
            get {
                return ResourceManager.GetString("Placa_PCI_Line.png", resourceCulture);
            }
        }
        
        internal static string Placa_PCI_Mono_png {
            get {
                return ResourceManager.GetString("Placa_PCI_Mono.png", resourceCulture);
            }
        }
        
        internal static string Planilha_2D_png {
            get {
                return ResourceManager.GetString("Planilha_2D.png", resourceCulture);
            }
        }
        
        internal static string Planilha_3D_png {
            get {
                return ResourceManager.GetString("Planilha_3D.png", resourceCulture);
            }
        }
        
        internal static string Planilha_Calculadora_2D_png {
            get {
                return ResourceManager.GetString("Planilha_Calculadora_2D.png", resourceCulture);
            }
        }
        
        internal static string Planilha_Calculadora_3D_png {
            get {
                return ResourceManager.GetString("Planilha_Calculadora_3D.png", resourceCulture);
            }
        }
        
        internal static string Planilha_Calculadora_Line_png {
            get {
                return ResourceManager.GetString("Planilha_Calculadora_Line.png", resourceCulture);
            }
        }
        
        internal static string Planilha_Calculadora_Mono_png {
            get {
                return ResourceManager.GetString("Planilha_Calculadora_Mono.png", resourceCulture);
            }
        }
        
        internal static string Planilha_Line_png {
            get {
                return ResourceManager.GetString("Planilha_Line.png", resourceCulture);
            }
        }
        
        internal static string Planilha_Mono_png {
            get {
                return ResourceManager.GetString("Planilha_Mono.png", resourceCulture);
            }
        }
        
        internal static string Planos {
            get {
                return ResourceManager.GetString("Planos", resourceCulture);
            }
        }
        
        internal static string Planta_Engenharia_2D_png {
            get {
                return ResourceManager.GetString("Planta_Engenharia_2D.png", resourceCulture);
            }
        }
        
        internal static string Planta_Engenharia_3D_png {
            get {
                return ResourceManager.GetString("Planta_Engenharia_3D.png", resourceCulture);
            }
        }
        
        internal static string Planta_Engenharia_Line_png {
            get {
                return ResourceManager.GetString("Planta_Engenharia_Line.png", resourceCulture);
            }
        }
        
        internal static string Planta_Engenharia_Mono_png {
            get {
                return ResourceManager.GetString("Planta_Engenharia_Mono.png", resourceCulture);
            }
        }
        
        internal static string Policial_F_2D_png {
            get {
                return ResourceManager.GetString("Policial_F_2D.png", resourceCulture);
            }
        }
        
        internal static string Policial_F_3D_png {
            get {
                return ResourceManager.GetString("Policial_F_3D.png", resourceCulture);
            }
        }
        
        internal static string Policial_F_Line_png {
            get {
                return ResourceManager.GetString("Policial_F_Line.png", resourceCulture);
            }
        }
        
        internal static string Policial_F_Mono_png {
            get {
                return ResourceManager.GetString("Policial_F_Mono.png", resourceCulture);
            }
        }
        
        internal static string Policial_M_2D_png {
            get {
                return ResourceManager.GetString("Policial_M_2D.png", resourceCulture);
            }
        }
        
        internal static string Policial_M_3D_png {
            get {
                return ResourceManager.GetString("Policial_M_3D.png", resourceCulture);
            }
        }
        
        internal static string Policial_M_Line_png {
            get {
                return ResourceManager.GetString("Policial_M_Line.png", resourceCulture);
            }
        }
        
        internal static string Policial_M_Mono_png {
            get {
                return ResourceManager.GetString("Policial_M_Mono.png", resourceCulture);
            }
        }
        
        internal static string Posto_Gasolina_2D_png {
            get {
                return ResourceManager.GetString("Posto_Gasolina_2D.png", resourceCulture);
            }
        }
        
        internal static string Posto_Gasolina_3D_png {
            get {
                return ResourceManager.GetString("Posto_Gasolina_3D.png", resourceCulture);
            }
        }
        
        internal static string Posto_Gasolina_Line_png {
            get {
                return ResourceManager.GetString("Posto_Gasolina_Line.png", resourceCulture);
            }
        }
        
        internal static string Posto_Gasolina_Mono_png {
            get {
                return ResourceManager.GetString("Posto_Gasolina_Mono.png", resourceCulture);
            }
        }
        
        internal static string Prancheta_2D_png {
            get {
                return ResourceManager.GetString("Prancheta_2D.png", resourceCulture);
            }
        }
        
        internal static string Prancheta_3D_png {
            get {
                return ResourceManager.GetString("Prancheta_3D.png", resourceCulture);
            }
        }
        
        internal static string Prancheta_Line_png {
            get {
                return ResourceManager.GetString("Prancheta_Line.png", resourceCulture);
            }
        }
        
        internal static string Prancheta_Mono_png {
            get {
                return ResourceManager.GetString("Prancheta_Mono.png", resourceCulture);
            }
        }
        
        internal static string Predio_2D_png {
            get {
                return ResourceManager.GetString("Predio_2D.png", resourceCulture);
            }
        }
        
        internal static string Predio_3D_png {
            get {
                return ResourceManager.GetString("Predio_3D.png", resourceCulture);
            }
        }
        
        internal static string Predio_Governo_2D_png {
            get {
                return ResourceManager.GetString("Predio_Governo_2D.png", resourceCulture);
            }
        }
        
        internal static string Predio_Governo_3D_png {
            get {
                return ResourceManager.GetString("Predio_Governo_3D.png", resourceCulture);
            }
        }
        
        internal static string Predio_Governo_Line_png {
            get {
                return ResourceManager.GetString("Predio_Governo_Line.png", resourceCulture);
            }
        }
        
        internal static string Predio_Governo_Mono_png {
            get {
                return ResourceManager.GetString("Predio_Governo_Mono.png", resourceCulture);
            }
        }
        
        internal static string Predio_Line_png {
            get {
                return ResourceManager.GetString("Predio_Line.png", resourceCulture);
            }
        }
        
        internal static string Predio_Mono_png {
            get {
                return ResourceManager.GetString("Predio_Mono.png", resourceCulture);
            }
        }
        
        internal static string Prefeitura_2D_png {
            get {
                return ResourceManager.GetString("Prefeitura_2D.png", resourceCulture);
            }
        }
        
        internal static string Prefeitura_3D_png {
            get {
                return ResourceManager.GetString("Prefeitura_3D.png", resourceCulture);
            }
        }
        
        internal static string Prefeitura_Line_png {
            get {
                return ResourceManager.GetString("Prefeitura_Line.png", resourceCulture);
            }
        }
        
        internal static string Prefeitura_Mono_png {
            get {
                return ResourceManager.GetString("Prefeitura_Mono.png", resourceCulture);
            }
        }
        
        internal static string Presidio_2D_png {
            get {
                return ResourceManager.GetString("Presidio_2D.png", resourceCulture);
            }
        }
        
        internal static string Presidio_3D_png {
            get {
                return ResourceManager.GetString("Presidio_3D.png", resourceCulture);
            }
        }
        
        internal static string Presidio_Line_png {
            get {
                return ResourceManager.GetString("Presidio_Line.png", resourceCulture);
            }
        }
        
        internal static string Presidio_Mono_png {
            get {
                return ResourceManager.GetString("Presidio_Mono.png", resourceCulture);
            }
        }
        
        internal static string Preso_F_2D_png {
            get {
                return ResourceManager.GetString("Preso_F_2D.png", resourceCulture);
            }
        }
        
        internal static string Preso_F_3D_png {
            get {
                return ResourceManager.GetString("Preso_F_3D.png", resourceCulture);
            }
        }
        
        internal static string Preso_F_Line_png {
            get {
                return ResourceManager.GetString("Preso_F_Line.png", resourceCulture);
            }
        }
        
        internal static string Preso_F_Mono_png {
            get {
                return ResourceManager.GetString("Preso_F_Mono.png", resourceCulture);
            }
        }
        
        internal static string Preso_M_2D_png {
            get {
                return ResourceManager.GetString("Preso_M_2D.png", resourceCulture);
            }
        }
        
        internal static string Preso_M_3D_png {
            get {
                return ResourceManager.GetString("Preso_M_3D.png", resourceCulture);
            }
        }
        
        internal static string Preso_M_Line_png {
            get {
                return ResourceManager.GetString("Preso_M_Line.png", resourceCulture);
            }
        }
        
        internal static string Preso_M_Mono_png {
            get {
                return ResourceManager.GetString("Preso_M_Mono.png", resourceCulture);
            }
        }
        
        internal static string Primeiros_Socorros_2D_png {
            get {
                return ResourceManager.GetString("Primeiros_Socorros_2D.png", resourceCulture);
            }
        }
        
        internal static string Primeiros_Socorros_3D_png {
            get {
                return ResourceManager.GetString("Primeiros_Socorros_3D.png", resourceCulture);
            }
        }
        
        internal static string Primeiros_Socorros_Line_png {
            get {
                return ResourceManager.GetString("Primeiros_Socorros_Line.png", resourceCulture);
            }
        }
        
        internal static string Primeiros_Socorros_Mono_png {
            get {
                return ResourceManager.GetString("Primeiros_Socorros_Mono.png", resourceCulture);
            }
        }
        
        internal static string Procuracao_2D_png {
            get {
                return ResourceManager.GetString("Procuracao_2D.png", resourceCulture);
            }
        }
        
        internal static string Procuracao_3D_png {
            get {
                return ResourceManager.GetString("Procuracao_3D.png", resourceCulture);
            }
        }
        
        internal static string Procuracao_Line_png {
            get {
                return ResourceManager.GetString("Procuracao_Line.png", resourceCulture);
            }
        }
        
        internal static string Procuracao_Mono_png {
            get {
                return ResourceManager.GetString("Procuracao_Mono.png", resourceCulture);
            }
        }
        
        internal static string Proposta_2D_png {
            get {
                return ResourceManager.GetString("Proposta_2D.png", resourceCulture);
            }
        }
        
        internal static string Proposta_3D_png {
            get {
                return ResourceManager.GetString("Proposta_3D.png", resourceCulture);
            }
        }
        
        internal static string Proposta_Line_png {
            get {
                return ResourceManager.GetString("Proposta_Line.png", resourceCulture);
            }
        }
        
        internal static string Proposta_Mono_png {
            get {
                return ResourceManager.GetString("Proposta_Mono.png", resourceCulture);
            }
        }
        
        internal static string QRCode_2D_png {
            get {
                return ResourceManager.GetString("QRCode_2D.png", resourceCulture);
            }
        }
        
        internal static string QRCode_3D_png {
            get {
                return ResourceManager.GetString("QRCode_3D.png", resourceCulture);
            }
        }
        
        internal static string QRCode_Line_png {
            get {
                return ResourceManager.GetString("QRCode_Line.png", resourceCulture);
            }
        }
        
        internal static string QRCode_Mono_png {
            get {
                return ResourceManager.GetString("QRCode_Mono.png", resourceCulture);
            }
        }
        
        internal static string Quadriciclo_2D_png {
            get {
                return ResourceManager.GetString("Quadriciclo_2D.png", resourceCulture);
            }
        }
        
        internal static string Quadriciclo_3D_png {
            get {
                return ResourceManager.GetString("Quadriciclo_3D.png", resourceCulture);
            }
        }
        
        internal static string Quadriciclo_Line_png {
            get {
                return ResourceManager.GetString("Quadriciclo_Line.png", resourceCulture);
            }
        }
        
        internal static string Quadriciclo_Mono_png {
            get {
                return ResourceManager.GetString("Quadriciclo_Mono.png", resourceCulture);
            }
        }
        
        internal static string Quadrilha_de_Explosao_de_Caixa_Eletronico_2D_png {
            get {
                return ResourceManager.GetString("Quadrilha_de_Explosao_de_Caixa_Eletronico_2D.png", resourceCulture);
            }
        }
        
        internal static string Quadrilha_de_Explosao_de_Caixa_Eletronico_3D_png {
            get {
                return ResourceManager.GetString("Quadrilha_de_Explosao_de_Caixa_Eletronico_3D.png", resourceCulture);
            }
        }
        
        internal static string Quadrilha_de_Explosao_de_Caixa_Eletronico_Line_png {
            get {
                return ResourceManager.GetString("Quadrilha_de_Explosao_de_Caixa_Eletronico_Line.png", resourceCulture);
            }
        }
        
        internal static string Quadrilha_de_Explosao_de_Caixa_Eletronico_Mono_png {
            get {
                return ResourceManager.GetString("Quadrilha_de_Explosao_de_Caixa_Eletronico_Mono.png", resourceCulture);
            }
        }
        
        internal static string Radar_2D_png {
            get {
                return ResourceManager.GetString("Radar_2D.png", resourceCulture);
            }
        }
        
        internal static string Radar_3D_png {
            get {
                return ResourceManager.GetString("Radar_3D.png", resourceCulture);
            }
        }
        
        internal static string Radar_Line_png {
            get {
                return ResourceManager.GetString("Radar_Line.png", resourceCulture);
            }
        }
        
        internal static string Radar_Mono_png {
            get {
                return ResourceManager.GetString("Radar_Mono.png", resourceCulture);
            }
        }
        
        internal static string Radar1_2D_png {
            get {
                return ResourceManager.GetString("Radar1_2D.png", resourceCulture);
            }
        }
        
        internal static string Radar1_3D_png {
            get {
                return ResourceManager.GetString("Radar1_3D.png", resourceCulture);
            }
        }
        
        internal static string Radar1_Line_png {
            get {
                return ResourceManager.GetString("Radar1_Line.png", resourceCulture);
            }
        }
        
        internal static string Radar1_Mono_png {
            get {
                return ResourceManager.GetString("Radar1_Mono.png", resourceCulture);
            }
        }
        
        internal static string Raiox_2D_png {
            get {
                return ResourceManager.GetString("Raiox_2D.png", resourceCulture);
            }
        }
        
        internal static string Raiox_3D_png {
            get {
                return ResourceManager.GetString("Raiox_3D.png", resourceCulture);
            }
        }
        
        internal static string Raiox_Line_png {
            get {
                return ResourceManager.GetString("Raiox_Line.png", resourceCulture);
            }
        }
        
        internal static string Raiox_Mono_png {
            get {
                return ResourceManager.GetString("Raiox_Mono.png", resourceCulture);
            }
        }
        
        internal static string Real_2D_png {
            get {
                return ResourceManager.GetString("Real_2D.png", resourceCulture);
            }
        }
        
        internal static string Real_3D_png {
            get {
                return ResourceManager.GetString("Real_3D.png", resourceCulture);
            }
        }
        
        internal static string Real_Line_png {
            get {
                return ResourceManager.GetString("Real_Line.png", resourceCulture);
            }
        }
        
        internal static string Real_Mono_png {
            get {
                return ResourceManager.GetString("Real_Mono.png", resourceCulture);
            }
        }
        
        internal static string Reboque_2D_png {
            get {
                return ResourceManager.GetString("Reboque_2D.png", resourceCulture);
            }
        }
        
        internal static string Reboque_3D_png {
            get {
                return ResourceManager.GetString("Reboque_3D.png", resourceCulture);
            }
        }
        
        internal static string Reboque_Line_png {
            get {
                return ResourceManager.GetString("Reboque_Line.png", resourceCulture);
            }
        }
        
        internal static string Reboque_Mono_png {
            get {
                return ResourceManager.GetString("Reboque_Mono.png", resourceCulture);
            }
        }
        
        internal static string Receita_Bancaria_2D_png {
            get {
                return ResourceManager.GetString("Receita_Bancaria_2D.png", resourceCulture);
            }
        }
        
        internal static string Receita_Bancaria_3D_png {
            get {
                return ResourceManager.GetString("Receita_Bancaria_3D.png", resourceCulture);
            }
        }
        
        internal static string Receita_Bancaria_Line_png {
            get {
                return ResourceManager.GetString("Receita_Bancaria_Line.png", resourceCulture);
            }
        }
        
        internal static string Receita_Bancaria_Mono_png {
            get {
                return ResourceManager.GetString("Receita_Bancaria_Mono.png", resourceCulture);
            }
        }
        
        internal static string Registro_de_Passagem_2D_png {
            get {
                return ResourceManager.GetString("Registro_de_Passagem_2D.png", resourceCulture);
            }
        }
    }
}
