/*
 * Internal file-check outcome; None is -1, so default(ResultFileExist) is Error, not None.
 */
namespace SolroRa.FileDownload
{
    enum ResultFileExist
    {
        None =  -1,
        Error =  0,
        NotExist = 1,
        ExistNeedContinue =2,
        ExistNeedRedownload =3,
        ExistRightFile = 4

    }
}
