/*
 * Two error-code enums: EnumInstallErrorCode for install and upload results, and EnumErrorCode for
 * checking and download results. Both start with the same six codes, but EnumErrorCode inserts
 * Error07Save2PdfNotExists at 6, which shifts the later shared names by one.
 */
namespace SolroRa.Utils
{

    public enum EnumInstallErrorCode
    {
        ErrorSucc = 0,                      //成功
        ErrorNullParameters = 1,            //参数错误
        ErrorFileNotExists = 2,             //文件不存在
        ErrorBehaviorNull = 3,               //解析方法为空
        ErrorOther = 4,                    //兜底类型，未知错误  
        ErrorCreateZipFail = 5,             //创建zip失败
        ErrorAliyunSdkWrong = 6,            //阿里云SDk内部发生错误
        ErrorUploadFileFail = 7,            //上传zip文件失败
        ErrorXml = 8,                       //Xml文件解析失败
        ErrorXmlRootNameIsnotSame = 9,      //Xml文件解析失败
    }

    /// <summary>
    /// 校验结构
    /// </summary>
    public enum EnumErrorCode
    {
        /// <summary>
        /// Zero is success in both enums and is also the default value of each.
        /// </summary>
        ErrorSucc = 0,                      //成功
        ErrorNullParameters = 1,            //参数错误
        ErrorFileNotExists = 2,             //文件不存在
        ErrorBehaviorNull = 3,              //解析方法为空
        ErrorOther = 4,                     //兜底类型
        ErrorCreateZipFail = 5,             //创建zip文件错误
        /// <summary>
        /// Because of this insertion, same-named codes differ by one from here on:
        /// ErrorUploadFileFail is 7 in EnumInstallErrorCode but 8 here. Convert between the two
        /// enums by name, not by casting through int.
        /// </summary>
        Error07Save2PdfNotExists = 6,       // 07版保存图片失败，不存在文件
        ErrorAliyunSdkWrong = 7,            //阿里云SDk内部发生错误
        ErrorUploadFileFail = 8,            //上传zip文件失败
        ErrorXml = 9,                       //Xml文件解析失败
        ErrorXmlRootNameIsnotSame = 10,     //Xml文件解析失败
        ArgumentsCountInvalid = 11,         //参数个数无效
        JsonToXmlFail = 12,                  //json转xml格式失败
        XmlCombineFail = 13,                 //xml文件合并失败
        ExceptionOccurs = 14,                //算法执行过程中发生异常

        /// <summary>
        /// From 15 onward the codes have no counterpart in EnumInstallErrorCode.
        /// </summary>
        IsValidStructureExceptionOccurs = 15,   //判断json是否有效发生异常   
        InstallJsonExceptionOccurs = 16,        //下载json文件发生异常
        NullParameters = 17,                    //空参数
        IsValidStructureNullParameters = 18,    //是否有效json传入空参数
        DownloadPngNullParameters = 19,     //下载png图片空参数
        InstallJsonNullParameters = 20,     //下载json文件空参数
        DownloadJsonFail = 21,                  //下载json文件失败
        DownloadPngFail = 22,                   //下载png图片失败
        TempDataXmlFileNotExist = 23,           //temp.data.xml文件不存在
        InvalidStructureData = 24,              //json校验失败
        StructureDataCountIsZero = 25,          //json结构中的question为0

    }
}
