namespace Eldeto.Common
{
    /// <summary>
    /// Settings for the Rijndael cipher. Block sizes are in bytes, so 32 bytes makes 8 four-byte
    /// columns, matching MAX_KC and MAX_BC. The fields are static but not readonly, so any code can
    /// change them at runtime.
    /// </summary>
    class CRijndaelDefine
    {
        ///   <summary>   
        ///   ECB模式   
        ///   </summary>   
        public static int ECB = 0;

        ///   <summary>   
        ///   CBC模式   
        ///   </summary>   
        public static int CBC = 1;

        ///   <summary>   
        ///   CFB模式   
        ///   </summary>   
        public static int CFB = 2;

        ///   <summary>   
        ///   缺省块大小   
        ///   </summary>   
        public static int DEFAULT_BLOCK_SIZE = 16;

        ///   <summary>   
        ///   最大块大小   
        ///   </summary>   
        public static int MAX_BLOCK_SIZE = 32;

        ///   <summary>   
        ///   最大加密轮数   
        ///   </summary>   
        public static int MAX_ROUNDS = 14;

        ///   <summary>   
        ///   加密轮数中间变量   
        ///   </summary>   
        public static int MAX_KC = 8;

        ///   <summary>   
        ///   加密轮数中间变量   
        ///   </summary>   
        public static int MAX_BC = 8;
    }
}
