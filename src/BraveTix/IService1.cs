/*
 * Declares a single web operation that reads a JSON request and returns a proposal-detail result,
 * along with the plain data classes that model a nested entity payload and the flat result. The
 * entity classes (EntityDetails, Member, Party, Relation and what they nest) follow a tree of
 * lists and name/value pairs, and several members are typed object. The result classes
 * (Getproposaldetail, Response, MemberDetails, PremiumDetails1, ReneweInfo, RefundInfo) carry only
 * strings and lists of other result classes. GetEntity and Invalidres each pair an entity detail
 * with a status block. No class here holds logic: every member is an auto-property, so any
 * parsing, validation or mapping between the two shapes happens elsewhere.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace BraveTix
{
    /// <summary>
    /// The service contract: one JSON POST with a bare body at Service1.svc/getproposaldetail.
    /// </summary>
    [ServiceContract]
    public interface IService1
    {
        /// <summary>
        /// With a bare body style, the JSON body binds straight to req, and the returned object is
        /// written as the top-level JSON. A wrapped style would make clients nest the body under a
        /// "req" key. The route comes from UriTemplate, not the method name, so renaming the method
        /// leaves the URL unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "getproposaldetail", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        Getproposaldetail getproposaldetail(Request req);
    }

    /// <summary>
    /// Mirrors the entity payload as it arrives. Property names are the JSON keys. JavaScriptSerializer
    /// matches keys to names without regard to case when reading, but writes each name exactly as
    /// declared, so renaming a property changes the output key. Members typed object take whatever
    /// token is sent: null, a string, a number or a nested JSON value. Callers must check the
    /// runtime type before using them.
    /// </summary>
    public class EntityDetails
    {
        public object flag { get; set; }
        public string productCode { get; set; }
        public string productName { get; set; }
        public object userCode { get; set; }
        public string policyBranch { get; set; }
        public string policyTermUnit { get; set; }
        public string policyInceptionDate { get; set; }
        public object premiumDepositMode { get; set; }
        public string policyStatus { get; set; }
        public string policySubStatus { get; set; }
        public object premiumFrequency { get; set; }
        public string proposalNumber { get; set; }
        public string policyNumber { get; set; }
        public string policyExpiryDate { get; set; }
        public string policyTerm { get; set; }
        public object baseCurrencyRate { get; set; }
        public object baseCurrency { get; set; }
        public object premiumCurrencyRate { get; set; }
        public object premiumCurrency { get; set; }
        public object entityType { get; set; }
        public object suppressFlag { get; set; }
        /// <summary>
        /// A key missing from the payload leaves this and the lists below null, not empty, so
        /// null-check before iterating.
        /// </summary>
        public ProposerAddress proposerAddress { get; set; }
        public List<BasicdetailAttribute> basicdetailAttribute { get; set; }
        /// <summary>
        /// Elements of paymentInfo and endorsementDetails are untyped, so each item keeps whatever
        /// shape the deserializer produced and must be inspected before use.
        /// </summary>
        public List<object> paymentInfo { get; set; }
        public List<Relation> relations { get; set; }
        public List<Member> members { get; set; }
        public List<Document> documents { get; set; }
        public List<Requirement> requirements { get; set; }
        public List<PolicyPaymentCycleDetail> policyPaymentCycleDetails { get; set; }
        public object notes { get; set; }
        public List<object> endorsementDetails { get; set; }
        public List<CollectionDetail> collectionDetail { get; set; }
        public object roleCode { get; set; }
        public object groupPolicyNumber { get; set; }
        public object categoryNumber { get; set; }
        public object groupPolicyHolderName { get; set; }
        public object groupPolicyholderCode { get; set; }
        public object hrGridType { get; set; }
        public object groupPolicyStartDate { get; set; }
        public object groupPolicyEndDate { get; set; }
        public object colPayment { get; set; }
        /// <summary>
        /// The str-prefixed fields are plain strings alongside productCode and productName. No code
        /// in these classes keeps the two sets in step.
        /// </summary>
        public string strCompany { get; set; }
        public string strCountry { get; set; }
        public string strLOB { get; set; }
        public string strState { get; set; }
        public string strProduct { get; set; }
        public string strProductId { get; set; }
        public string strProductName { get; set; }
        public string strBranchCode { get; set; }
        public object internalRequestRef { get; set; }
        public string issueFlag { get; set; }
        public string registeredPlanName { get; set; }
        public string issueQuoteFlag { get; set; }
        public string issueQuoteConfirmFlag { get; set; }
        public object externalRequestKey { get; set; }
    }

    /// <summary>
    /// Groups one medical test with its follow-up status history, its test categories and one
    /// diagnostic centre. appointmentDate is a string, so its format is never checked here.
    /// </summary>
    public class MedicalDetail
    {
        public string medicalTestNumber { get; set; }
        public string appointmentCode { get; set; }
        public string appointmentDate { get; set; }
        public string status { get; set; }
        public string testType { get; set; }
        public string tpaName { get; set; }
        public string tpaRegistrationId { get; set; }
        public List<MedicalTestFollowUpDetail> medicalTestFollowUpDetails { get; set; }
        public List<TestDetail> testDetails { get; set; }
        public DiagnosticCentreDetails diagnosticCentreDetails { get; set; }
    }

    public class MedicalTestFollowUpDetail
    {
        public string ppcFromStatus { get; set; }
        public string ppcToStatus { get; set; }
        /// <summary>
        /// fromDate and toDate are strings, so comparing or sorting them compares text, not dates.
        /// </summary>
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string latestIndicator { get; set; }
    }

    /// <summary>
    /// The premium fields are strings, so any arithmetic must parse them first. The JSON key for
    /// the requirement list here is "requirement", while EntityDetails uses "requirements".
    /// </summary>
    public class Member
    {
        public object deleteIndicator { get; set; }
        public string inceptionDate { get; set; }
        public string grosspremium { get; set; }
        public string netpremium { get; set; }
        public string loading { get; set; }
        public string discount { get; set; }
        public string expiryDate { get; set; }
        public Party party { get; set; }
        public List<MemberDetail> memberDetails { get; set; }
        public List<Questionnaire> questionnaire { get; set; }
        public object additionalQuestionnaire { get; set; }
        public List<Benefit> benefits { get; set; }
        public List<Requirement> requirement { get; set; }
        public List<MedicalDetail> medicalDetails { get; set; }
        public List<object> medicalDigitization { get; set; }
        public UpsellDetails upsellDetails { get; set; }
        public object upsellPropensityDetails { get; set; }
        /// <summary>
        /// Has the same five string properties as memberhistorydetails, so copying one into the
        /// other means assigning field by field, since the two types are unrelated.
        /// </summary>
        public List<MemberStatusHistoryDetail> member_status_history_details { get; set; }
    }

    public class MemberStatusHistoryDetail
    {
        public string member_status { get; set; }
        public string member_substatus { get; set; }
        public string effective_date { get; set; }
        public string user { get; set; }
        public string remarks { get; set; }
    }

    /// <summary>
    /// A name/value pair. multisetAttribute is typed object here, while PartyDetail types its
    /// "multiSetAttribute" key as List&lt;MultiSetAttribute&gt;, so the same kind of data binds
    /// differently depending on where it appears.
    /// </summary>
    public class MemberDetail
    {
        public string name { get; set; }
        public string value { get; set; }
        public object multisetAttribute { get; set; }
    }

    /// <summary>
    /// Holds one set of attributes under the number in setNo, so several sets can sit side by side
    /// in a list.
    /// </summary>
    public class MultiSetAttribute
    {
        public string setNo { get; set; }
        public List<Attribute> attributes { get; set; }
    }

    /// <summary>
    /// Shared by Member.party and Relation.party, so a change to this class changes both places.
    /// dateofBirth and effectiveDate are strings and are not parsed here.
    /// </summary>
    public class Party
    {
        public string indvOrOrg { get; set; }
        public string partyCode { get; set; }
        public string initial { get; set; }
        public string firstName { get; set; }
        public string middleName { get; set; }
        public string lastName { get; set; }
        public object otherName { get; set; }
        public string businessName { get; set; }
        public string dateofBirth { get; set; }
        public object citizenshipId { get; set; }
        public string sex { get; set; }
        public string nationality { get; set; }
        public string occupation { get; set; }
        public object parentPartyCode { get; set; }
        public string effectiveDate { get; set; }
        public object company { get; set; }
        public string fullName { get; set; }
        public string partyStatus { get; set; }
        public List<ContactDetail> contactDetails { get; set; }
        public List<PartyDetail> partyDetails { get; set; }
    }

    /// <summary>
    /// attributes is a single name/value object, not a list, while multiSetAttribute holds any
    /// number of numbered sets.
    /// </summary>
    public class PartyDetail
    {
        public Attributes attributes { get; set; }
        public List<MultiSetAttribute> multiSetAttribute { get; set; }
    }

    /// <summary>
    /// Holds exactly one name/value pair even though the class name is plural.
    /// </summary>
    public class Attributes
    {
        public string attributeName { get; set; }
        public string attributeValue { get; set; }
    }

    /// <summary>
    /// One cycle is a list of name/value pairs, so its fields are found by name rather than by a
    /// typed property.
    /// </summary>
    public class PaymentCycle
    {
        public List<PaymentCycleDetail> paymentCycleDetails { get; set; }
    }

    public class PaymentCycleDetail
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Pairs one payment detail with a list of cycles that PaymentCycle defines as name/value
    /// lists.
    /// </summary>
    public class PolicyPaymentCycleDetail
    {
        public PolicyPaymentDetail policyPaymentDetail { get; set; }
        public List<PaymentCycle> paymentCycle { get; set; }
    }

    public class PolicyPaymentDetail
    {
        public List<Attribute> attributes { get; set; }
    }

    public class ProposerAddress
    {
        public List<ContactDetail> contactDetails { get; set; }
    }

    /// <summary>
    /// A questionnaire answer keyed by code, with a display name and the answer held as a string.
    /// </summary>
    public class Questionnaire
    {
        public string code { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Links a Party to a role, with any extra data kept as name/value pairs in relationAttribute.
    /// </summary>
    public class Relation
    {
        public string role { get; set; }
        public Party party { get; set; }
        public List<RelationAttribute> relationAttribute { get; set; }
    }

    public class RelationAttribute
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// A table as a list of rows. Requirement2 below has the same shape but is a separate type, so
    /// neither can be assigned to the other without copying.
    /// </summary>
    public class Requirement
    {
        public List<Row> rows { get; set; }
    }

    public class Requirement2
    {
        public List<Row> rows { get; set; }
    }

    /// <summary>
    /// A status block. messages is typed object, so any JSON shape sent under that key is accepted.
    /// </summary>
    public class Response1
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public object messages { get; set; }
    }

    /// <summary>
    /// Pairs the entity detail with the Response1 status block.
    /// </summary>
    public class GetEntity
    {
        public EntityDetail entityDetail { get; set; }
        public Response1 response { get; set; }
    }

    /// <summary>
    /// Each row has its columns and a list of child rows, which allows nested tables.
    /// </summary>
    public class Row
    {
        public List<Column> columns { get; set; }
        public List<ChildRow> childRows { get; set; }
    }

    public class TestDetail
    {
        public string testCategory { get; set; }
        /// <summary>
        /// testIds is untyped, so each id keeps whatever token type was sent.
        /// </summary>
        public List<object> testIds { get; set; }
    }

    public class UpsellDetails
    {
        public string upsellSumInsured { get; set; }
        public string upsellNetPremium { get; set; }
        public string upsellGrossPremium { get; set; }
    }

    /// <summary>
    /// One flat result row. Every field, including dates, amounts and flags, is a string. Each
    /// property name becomes a JSON key exactly as written, with its casing and underscores, so
    /// renaming any of them changes what clients receive.
    /// </summary>
    public class Response
    {
        public string Product { get; set; }
        public string Plan { get; set; }
        public string PlanCode { get; set; }
        public string DCNNumber { get; set; }
        public string QuotationNumber { get; set; }
        public string ClientCode { get; set; }
        public string BusinessType { get; set; }
        public string IntermediaryCode { get; set; }
        public string SMCode { get; set; }
        public string SMName { get; set; }
        public string vchProposalType { get; set; }
        public string ProposalDate { get; set; }
        public string ProposalReciveDate { get; set; }
        public string ProposalNumber { get; set; }
        public string PolicyNumber { get; set; }
        public string PolicyTenure { get; set; }
        public string PolicyStartDate { get; set; }
        public string PolicyEndDate { get; set; }
        public string SumInsuredType { get; set; }
        public string MemberTypeDesc { get; set; }
        public string OfficeName { get; set; }
        public string ProposalCreatedDate { get; set; }
        public string TPACode { get; set; }
        public string TPAName { get; set; }
        public string ProposalStatus { get; set; }
        public string ProposalSubStatus { get; set; }
        public string MemberId { get; set; }
        public string ProposerDOB { get; set; }
        public string ProposalMobileNo { get; set; }
        public string Policy_Type { get; set; }
        public string HealthReturn { get; set; }
        public string FitnessAssessment { get; set; }
        public string WellnesCoach { get; set; }
        public string DRM { get; set; }
        public string HealthAssessment { get; set; }
        public string RenewableFlag { get; set; }
        public string RenewedFlag { get; set; }
        public string LapsedFlag { get; set; }
        public string Policy_Expired { get; set; }
        public string EW_Policy { get; set; }
        public string Name_Of_EW { get; set; }
        public string SumInsured { get; set; }
        public string ProposalRemarks { get; set; }
        public string StatusReason { get; set; }
        public string CounterOfferAmount { get; set; }
        public string RemarksDate { get; set; }
        public string Age { get; set; }
        public string Relation { get; set; }
        public string Gender { get; set; }
        public string Location { get; set; }
        public string Exclusions { get; set; }
        public string Issuance_Date { get; set; }
        public string Policy_Holder_Name { get; set; }
        public string responsemessege { get; set; }
        public string EmailId { get; set; }
        public string MobileNo { get; set; }
        /// <summary>
        /// The JSON key is lowercase "memberdetails". Each member carries its own status history
        /// list.
        /// </summary>
        public List<MemberDetails> memberdetails { get; set; }
        /// <summary>
        /// A list even for one premium breakdown, so clients read it as an array.
        /// </summary>
        public List<PremiumDetails1> premiumDetails { get; set; }
    }

    /// <summary>
    /// The tax amounts appear split by type and again as Tax_Amount, all as strings. No code here
    /// enforces any relation between them.
    /// </summary>
    public class PremiumDetails1
    {
        public string CGST_Amount { get; set; }
        public string SGST_Amount { get; set; }
        public string UTGST_Amount { get; set; }
        public string IGST_Amount { get; set; }
        public string Gross_Premium { get; set; }
        public string Net_Premium { get; set; }
        public string Tax_Amount { get; set; }
        public string Base_Premium { get; set; }
        public string Discount_Amount { get; set; }
        public string Loading_Amount { get; set; }
    }

    public class MemberDetails
    {
        public string Firstname { get; set; }
        public string Middlename { get; set; }
        public string Lastname { get; set; }
        public string DOB { get; set; }
        public string Gender { get; set; }
        public string Partycode { get; set; }
        public string EmailId { get; set; }
        public string MobileNo { get; set; }
        public List<memberhistorydetails> memberhistorydetails { get; set; }
    }

    /// <summary>
    /// A lowercase class name with snake_case fields; the JSON keys match these names exactly.
    /// </summary>
    public class memberhistorydetails
    {
        public string member_status { get; set; }
        public string member_substatus { get; set; }
        public string effective_date { get; set; }
        public string user { get; set; }
        public string remarks { get; set; }
    }

    /// <summary>
    /// Each entry describes a renewed policy by number, dates and proposal number, all as strings.
    /// </summary>
    public class ReneweInfo
    {
        public string Renewed_Policy_Number { get; set; }
        public string Renewed_Policy_Start_Date { get; set; }
        public string Renewed_Policy_Expiry_Date { get; set; }
        public string Renewed_Policy_Proposal_Number { get; set; }
    }

    /// <summary>
    /// Each entry describes one refund. The amount is a string and is not parsed here.
    /// </summary>
    public class RefundInfo
    {
        public string Refund_Number { get; set; }
        public string Refund_Amount { get; set; }
        public string Refund_Type { get; set; }
        public string Refund_Status { get; set; }
        public string Payment_Mode { get; set; }
    }

    /// <summary>
    /// The top-level result. Each list property shares its element type's name, and those names
    /// become the JSON keys "Response", "ReneweInfo" and "RefundInfo". A list left null is written
    /// as null, not as an empty array.
    /// </summary>
    public class Getproposaldetail
    {
        public List<Response> Response { get; set; }
        public List<ReneweInfo> ReneweInfo { get; set; }
        public List<RefundInfo> RefundInfo { get; set; }
    }

    /// <summary>
    /// messageType is object, so it accepts a string, a number or null.
    /// </summary>
    public class Message6
    {
        public string messageCode { get; set; }
        public object messageType { get; set; }
        public string messageDescription { get; set; }
    }

    /// <summary>
    /// Binds only a "messages6" key, not "messages". JavaScriptSerializer needs the names to match apart
    /// from case, so a payload sending "messages" leaves this null.
    /// </summary>
    public class Response6
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public List<Message6> messages6 { get; set; }
    }

    /// <summary>
    /// entityDetail is object, so any entity shape, or null, is accepted alongside the status block
    /// held in response6.
    /// </summary>
    public class Invalidres
    {
        public object entityDetail { get; set; }
        public Response6 response6 { get; set; }
    }
}
