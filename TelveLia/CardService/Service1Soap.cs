namespace TelveLia.CardService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://tempuri.org/")]
    public interface Service1Soap
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/HelloWord", ReplyAction = "*")]
        TelveLia.CardService.HelloWordResponse HelloWord(TelveLia.CardService.HelloWordRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/UpCardInfo", ReplyAction = "*")]
        TelveLia.CardService.UpCardInfoResponse UpCardInfo(TelveLia.CardService.UpCardInfoRequest request);
    }
}
