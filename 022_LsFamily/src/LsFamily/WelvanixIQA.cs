/*
 * Holds the managed form of an image-quality test result. IqaTestError is a class with sequential
 * layout and an ANSI charset. Its int fields are grouped by name per check, as a flag, an error
 * value and measured values, and are laid out for marshaling as one flat block of ints.
 * WelvanixIQA has no state of its own and only nests that type.
 */
using System.Runtime.InteropServices;
using LsFamily;

namespace LsFamily
{
    /// <summary>
    /// Has only a default constructor and serves as the container of IqaTestError.
    /// </summary>
    public class WelvanixIQA
    {

       /// <summary>
       /// With sequential layout, native code sees the fields in declaration order, each as a
       /// 4-byte int. Inserting, removing or reordering a field shifts every later offset, while
       /// renaming a field has no effect on the layout. Because this is a class, P/Invoke passes it
       /// as a pointer.
       /// </summary>
       [StructLayout(LayoutKind.Sequential,CharSet=CharSet.Ansi)]
        public class IqaTestError
        {
            
            /// <summary>
            /// Starts at 0, and this class never changes it, so any value has to be set by whoever
            /// fills the object.
            /// </summary>
            public int Size = 0;
            public int Function_Paramiter_Error = 0;
            /// <summary>
            /// From here each check has a _flag and an _error field, then its measured values. The
            /// number of measured values differs per check, from none for Carbon_Strip to four for
            /// Document_Framing.
            /// </summary>
            public int UndersizeImage_flag = 0;             
            public int UndersizeImage_error = 0;            
            public int UndersizeImage_Width = 0;            
            public int UndersizeImage_Height = 0;           
            public int Document_Corners_flag = 0;          
            public int Document_Corners_error = 0;         
            public int Document_Corners_width = 0;          
            public int Document_Corners_height = 0;         
            public int Document_Edges_flag = 0;             
            public int Document_Edges_error = 0;            
            public int Document_Edges_width = 0;          
            public int Document_Edges_height = 0;           
            public int Document_Framing_flag = 0;           
            public int Document_Framing_error = 0;          
            public int Document_Framing_left = 0;          
            public int Document_Framing_right = 0;        
            public int Document_Framing_top = 0;          
            public int Document_Framing_bottom = 0;        
            public int Document_Skew_flag = 0;      
            public int Document_Skew_error = 0;         
            public int Document_Skew_value = 0;        
            public int OversizeImage_flag = 0;          
            public int OversizeImage_error = 0;        
            public int OversizeImage_Width = 0;          
            public int OversizeImage_Height = 0;          
            public int Image_too_Light_flag = 0;        
            public int Image_too_Ligth_error = 0;        
            /// <summary>
            /// The too-light group has three measured values and the too-dark group only two, so
            /// the groups are not the same size.
            /// </summary>
            public int Image_too_Light_AvgBrightness = 0;     
            public int Image_too_Light_AvgContrast = 0;      
            public int Image_too_Light_PercentBlackPixel = 0;  
            public int Image_too_Dark_flag = 0;       
            public int Image_too_Dark_error = 0;           
            public int Image_too_Dark_AvgBrightness = 0;     
            public int Image_too_Dark_PercentBlackPixel = 0;  
            public int Horizontal_Streaks_flag = 0;       
            public int Horizontal_Streaks_error = 0;         
            public int Horizontal_Streaks_value = 0;       
            public int Below_Compressed_Size_flag = 0;      
            public int Below_Compressed_Size_error = 0;        
            public int Below_Compressed_Size_value = 0;       
            public int Above_Compressed_Size_flag = 0;       
            public int Above_Compressed_Size_error = 0;         
            public int Above_Compressed_Size_value = 0;       
            public int Spot_Noise_flag = 0;          
            public int Sport_Noise_error = 0;        
            public int Sport_Noise_value = 0;            
            public int Front_Rear_Dimension_Mismatch_flag = 0;    
            public int Front_Rear_Dimension_Mismatch_error = 0;       
            public int Front_Rear_Dimension_Mismatch_widthdiff = 0; 
            public int Front_Rear_Dimension_Mismatch_heightdiff = 0;  
            public int Carbon_Strip_flag = 0;            
            public int Carbon_Strip_error = 0;            
            public int Out_of_Focus_flag = 0;         
            public int Out_of_Focus_error = 0;          
            public int Out_of_Focus_value = 0;           
            /// <summary>
            /// Empty, because every field gets 0 from its initializer, so a new instance is all
            /// zeros.
            /// </summary>
            public IqaTestError()
            {

            }

        }
        
        /// <summary>
        /// Empty constructor, since the class holds no fields of its own.
        /// </summary>
        public WelvanixIQA()
        {
        }

    }
}
