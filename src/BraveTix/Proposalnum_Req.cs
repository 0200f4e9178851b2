/*
 * Turns the JSON text of a proposal lookup into one Getproposaldetail result whose Response list
 * holds a single flattened record. getproposaldetail first deserializes the text and requires
 * responseCode "200". It then checks the caller's source name against the source code stored on
 * the proposal through CodeLookup before copying anything. Fields are read from named attribute
 * lists (basic details, member details, premium details, party details), matched by exact,
 * case-sensitive name, and several codes are translated through CodeLookup. Outcomes and errors
 * are reported as text in responsemessege, and CleanJson prepares the text that is used only when
 * the top-level parse fails.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace BraveTix
{
   public class Proposalnum_Req
    {
        /// <summary>
        /// Removes every backslash and every single quote wherever they appear, including inside
        /// string values; for example a value written as it\'s comes out as its. The result is used
        /// only in the fallback path of getproposaldetail.
        /// </summary>
        public string CleanJson(string jsonResponse)
        {
            string clearJson = System.Text.RegularExpressions.Regex.Replace(jsonResponse, @"\\|'", "");
            return clearJson;
        }

        /// <summary>
        /// res is the raw JSON body and Sourcename is the caller's source name. The method returns
        /// early with a message when the source name is missing or does not match, and otherwise
        /// returns a full record. When responseCode is not "200", no branch runs and the result
        /// comes back with all its lists empty.
        /// </summary>
        public Getproposaldetail getproposaldetail(string res,string Sourcename)
        {
            
            string resindi = CleanJson(res);
            // Every list is created up front, so the caller gets empty lists rather than null
            // ones. r, re, rf and pr are the single record, renewal entry, refund entry and
            // premium entry; they are filled in below and added to their lists only at the end of
            // each path that uses them.
            Getproposaldetail proposal = new Getproposaldetail();
            proposal.Response = new List<Response>();
            Response r = new Response();
            proposal.ReneweInfo = new List<ReneweInfo>();
            ReneweInfo re = new ReneweInfo();
            proposal.RefundInfo = new List<RefundInfo>();
            RefundInfo rf = new RefundInfo();
            r.memberdetails = new List<MemberDetails>();
            MemberDetails md = new MemberDetails();
            r.premiumDetails = new List<PremiumDetails1>();
            PremiumDetails1 pr = new PremiumDetails1();
            string branch = string.Empty;
            string utype = string.Empty;
            // HealthReturn stays "N" throughout and is copied into the five wellness-related flags
            // further down.
            string HealthReturn = "N";
            r.vchProposalType = "Policy";
            try
            {
                // Parses the original text, not the cleaned copy. Any exception from this parse,
                // or from a missing response object on the next line, is caught by the outer
                // catch.
                GetEntity g = new JavaScriptSerializer().Deserialize<GetEntity>(res);
                if (g.response.responseCode == "200")
                {
                    
                    try
                    {
                        // A null or empty Sourcename skips all processing and ends in the "Enter
                        // Source Name" branch below. The null test matters because
                        // Sourcename.Equals is called inside this block.
                        if (Sourcename != "" && Sourcename != null)
                        {
                            // Finds the first attribute named "Source Code" and stops. The
                            // caller's own label "Customer Portal" overrides the stored code with
                            // CUSTPORT, and any other Sourcename takes the stored value. If no
                            // such attribute exists, branch stays empty and is still looked up.
                            foreach (var bscm in g.entityDetail.entityDetails.basicdetailAttribute)
                            {
                                if (bscm.name == "Source Code")
                                {
                                    if (Sourcename.Equals("Customer Portal"))
                                    {
                                        branch = "CUSTPORT";
                                    }
                                    else
                                    {
                                        branch = bscm.value.ToString();

                                    }
                                    break;
                                }

                            }

                            // Translates the branch code into the name used for filtering. The
                            // request goes on only if this equals Sourcename exactly, case
                            // included. For example, Sourcename "Customer Portal" sets branch to
                            // CUSTPORT, and processing continues only if the lookup maps CUSTPORT
                            // back to "Customer Portal".
                            utype = CodeLookup.GetReferenceValue("Source_Code", branch, "bancs_Code_TO_filter_Code");

                            if (Sourcename == utype)
                            {
                                // A single pass over the basic attributes: each recognised name
                                // fills one field, empty or null values leave it unset, and a
                                // repeated name overwrites the earlier value. Gender, plan type
                                // and business type go through CodeLookup instead of being copied
                                // as is.
                                foreach (var bsc in g.entityDetail.entityDetails.basicdetailAttribute)
                                {
                                    if (bsc.name == "DocumentID")
                                    {
                                        if (bsc.value != null && bsc.value != "")
                                        {
                                            r.DCNNumber = bsc.value.ToString();
                                        }

                                    }
                                    if (bsc.name == "Policy-holder Date of Birth")
                                    {
                                        if (bsc.value != null && bsc.value != "")
                                        {
                                            r.ProposerDOB = bsc.value.ToString();
                                        }

                                    }
                                    if (bsc.name == "Policy-holder Gender")
                                    {
                                        if (bsc.value != null && bsc.value != "")
                                        {
                                            r.Gender = CodeLookup.GetReferenceValue("Gender", bsc.value.ToString(), "bancs_Code_TO_filter_desc");

                                        }

                                    }
                                    if (bsc.name == "Plan Type")
                                    {
                                        if (bsc.value != null && bsc.value != "")
                                        {

                                            r.SumInsuredType = CodeLookup.GetReferenceValue("SumInsuredType", bsc.value.ToString(), "bancs_Code_TO_filter_Code");
                                        }

                                    }
                                    if (bsc.name == "Sales Manager Code")
                                    {
                                        if (bsc.value != null && bsc.value != "")
                                        {

                                            r.SMCode = bsc.value.ToString();
                                        }

                                    }
                                    if (bsc.name == "Sales Manager Name")
                                    {
                                        if (bsc.value != null && bsc.value != "")
                                        {

                                            r.SMName = bsc.value.ToString();
                                        }

                                    }
                                    if (bsc.name == "Type of Business")
                                    {
                                        if (bsc.value != null && bsc.value != "")
                                        {

                                            r.BusinessType = CodeLookup.GetReferenceValue("TypeOfBusiness", bsc.value.ToString(), "bancs_Code_TO_filter_Code");
                                        }

                                    }

                                }


                                // The status is translated once and the same text is reused as the
                                // remarks.
                                if (g.entityDetail.entityDetails.policyStatus != null && g.entityDetail.entityDetails.policyStatus != "")
                                {
                                    r.ProposalStatus = CodeLookup.GetReferenceValue("Policy_Status", g.entityDetail.entityDetails.policyStatus, "bancs_Code_TO_filter_Code");
                                    r.ProposalRemarks = r.ProposalStatus.ToString();
                                }


                                // Three outcomes: a non-empty sub-status is translated, a null one
                                // becomes "UW", and an empty string leaves ProposalSubStatus
                                // unset.
                                if (g.entityDetail.entityDetails.policySubStatus != "" && g.entityDetail.entityDetails.policySubStatus != null)
                                {

                                    r.ProposalSubStatus = CodeLookup.GetReferenceValue("PolicySubStatus", g.entityDetail.entityDetails.policySubStatus, "bancs_Code_TO_filter_Code");

                                }
                                else if (g.entityDetail.entityDetails.policySubStatus == null)
                                {
                                    r.ProposalSubStatus = "UW";
                                }
                                

                                // A term of "1" becomes "1 Year"; the unit is appended as is.
                                if (g.entityDetail.entityDetails.policyTerm != null && g.entityDetail.entityDetails.policyTerm != "")
                                {
                                    r.PolicyTenure = g.entityDetail.entityDetails.policyTerm + " Year";
                                }
                                if (g.entityDetail.entityDetails.productName != null && g.entityDetail.entityDetails.productName != "")
                                {
                                    r.Product = g.entityDetail.entityDetails.productName.ToString();
                                }

                                // registeredPlanName has no null check, so a missing plan name
                                // throws here and the inner catch returns the exception message
                                // instead of the record. Plan and PlanCode both receive the plan
                                // name.
                                r.Plan = g.entityDetail.entityDetails.registeredPlanName.ToString();
                                r.PlanCode = g.entityDetail.entityDetails.registeredPlanName.ToString();
                                // The proposal number fills both QuotationNumber and
                                // ProposalNumber.
                                if (g.entityDetail.entityDetails.proposalNumber != null && g.entityDetail.entityDetails.proposalNumber != "")
                                {
                                    r.QuotationNumber = g.entityDetail.entityDetails.proposalNumber.ToString();
                                    r.ProposalNumber = g.entityDetail.entityDetails.proposalNumber.ToString();
                                }
                                if (g.entityDetail.entityDetails.policyNumber != null && g.entityDetail.entityDetails.policyNumber != "")
                                {
                                    r.PolicyNumber = g.entityDetail.entityDetails.policyNumber.ToString();
                                }
                                if (g.entityDetail.entityDetails.policyExpiryDate != null && g.entityDetail.entityDetails.policyExpiryDate != "")
                                {
                                    r.PolicyEndDate = g.entityDetail.entityDetails.policyExpiryDate.ToString();
                                }
                                // The inception date is copied to four date fields: proposal,
                                // start, creation and issuance.
                                if (g.entityDetail.entityDetails.policyInceptionDate != null && g.entityDetail.entityDetails.policyInceptionDate != "")
                                {
                                    r.ProposalDate = g.entityDetail.entityDetails.policyInceptionDate.ToString();
                                    r.PolicyStartDate = g.entityDetail.entityDetails.policyInceptionDate.ToString();
                                    r.ProposalCreatedDate = g.entityDetail.entityDetails.policyInceptionDate.ToString();
                                }
                                if (g.entityDetail.entityDetails.policyInceptionDate != "" && g.entityDetail.entityDetails.policyInceptionDate != null)
                                {
                                    r.Issuance_Date = g.entityDetail.entityDetails.policyInceptionDate.ToString();
                                }

                                // The fields below are fixed values, not read from the response:
                                // empty TPA and remark fields, policy type R, all five wellness
                                // flags N, renewable Yes, renewed No, and lapsed and expired NO.
                                r.TPACode = "";
                                r.TPAName = "";
                                r.Policy_Type = "R";
                                r.HealthReturn = HealthReturn;
                                r.FitnessAssessment = HealthReturn;
                                r.WellnesCoach = HealthReturn;
                                r.DRM = HealthReturn;
                                r.HealthAssessment = HealthReturn;
                                r.RenewableFlag = "Yes";
                                r.RenewedFlag = "No";
                                r.LapsedFlag = "NO";
                                r.Policy_Expired = "NO";
                                r.Name_Of_EW = "";
                                r.StatusReason = "";
                                r.CounterOfferAmount = "";
                                r.RemarksDate = "";
                                r.Age = "";
                                r.Location = "";
                                r.Exclusions = "";
                                if (g.entityDetail.entityDetails.policyBranch != null && g.entityDetail.entityDetails.policyBranch != "")
                                {
                                    r.OfficeName = g.entityDetail.entityDetails.policyBranch.ToString();
                                }

                                


                              
                                // Builds one MemberDetails per insured member, each with its own
                                // status history list. The same loop also writes record-level
                                // fields, so for MemberId, ProposalReciveDate, SumInsured,
                                // Relation and MemberTypeDesc the last member (and the last
                                // matching entry within it) wins.
                                foreach (Member v in g.entityDetail.entityDetails.members)
                                {
                                    md = new MemberDetails();
                                    md.memberhistorydetails = new List<memberhistorydetails>();
                                    memberhistorydetails ms = new memberhistorydetails();
                                    // Name, birth date, gender and party code are copied only when
                                    // non-empty. Gender is kept as the raw code here, unlike the
                                    // record-level Gender, which is translated.
                                    if (v.party.firstName != "" && v.party.firstName != null)
                                    {
                                        md.Firstname = v.party.firstName.ToString();
                                    }
                                    if (v.party.middleName != "" && v.party.middleName != null)
                                    {
                                        md.Middlename = v.party.middleName.ToString();
                                    }
                                    if (v.party.lastName != "" && v.party.lastName != null)
                                    {
                                        md.Lastname = v.party.lastName.ToString();
                                    }
                                    if (v.party.dateofBirth != "" && v.party.dateofBirth != null)
                                    {
                                        md.DOB = v.party.dateofBirth.ToString();
                                    }
                                    if (v.party.sex != "" && v.party.sex != null)
                                    {
                                        md.Gender = v.party.sex.ToString();
                                    }
                                    if (v.party.partyCode != "" && v.party.partyCode != null)
                                    {
                                        md.Partycode = v.party.partyCode.ToString();
                                    }
                                    // Email and mobile are picked from the member's named detail
                                    // entries; a later entry with the same name overwrites an
                                    // earlier one.
                                    foreach (MemberDetail memberDetail in v.memberDetails)
                                    {
                                        if (memberDetail.name == "Email ID" && !string.IsNullOrEmpty(memberDetail?.value))
                                        {
                                            md.EmailId = memberDetail?.value.ToString();
                                        }
                                        if (memberDetail.name == "Mobile Number" && !string.IsNullOrEmpty(memberDetail?.value))
                                        {
                                            md.MobileNo = memberDetail?.value.ToString();
                                        }
                                    }
                                    // Each history row becomes a new entry even when all its
                                    // fields are empty, so the history list keeps the same count
                                    // and order as the response.
                                    foreach (var msh in v.member_status_history_details)
                                    {
                                        ms = new memberhistorydetails();
                                        if (msh.member_status != null && msh.member_status != "")
                                        {
                                            ms.member_status = msh.member_status.ToString();
                                        }
                                        if (msh.member_substatus != null && msh.member_substatus != "")
                                        {
                                            ms.member_substatus = msh.member_substatus.ToString();
                                        }
                                        if (msh.effective_date != null && msh.effective_date != "")
                                        {
                                            ms.effective_date = msh.effective_date.ToString();
                                        }
                                        if (msh.user != null && msh.user != "")
                                        {
                                            ms.user = msh.user.ToString();
                                        }
                                        if (msh.remarks != null && msh.remarks != "")
                                        {
                                            ms.remarks = msh.remarks.ToString();
                                        }
                                        md.memberhistorydetails.Add(ms);

                                    }
                                    r.memberdetails.Add(md);




                                    if (v.party.partyCode != null && v.party.partyCode != "")
                                    {
                                        r.MemberId = v.party.partyCode.ToString();
                                    }
                                    // Takes the inception date of the last benefit that has one; a
                                    // later member overwrites the value set by an earlier member.
                                    foreach (var ben in v.benefits)
                                    {
                                        if (ben.inceptionDate != null && ben.inceptionDate != "")
                                        {
                                            r.ProposalReciveDate = ben.inceptionDate.ToString();
                                        }
                                    }

                                    // value is converted without a null check here, so a
                                    // sum-insured or relationship entry without a value throws
                                    // into the inner catch. Relation and MemberTypeDesc receive
                                    // the same translated relationship.
                                    foreach (var m2 in v.memberDetails)
                                    {
                                        if (m2.name == "Applicable Sum Insured")
                                        {
                                            r.SumInsured = m2.value.ToString();

                                        }
                                        if (m2.name == "Relationship")
                                        {
                                            r.Relation = CodeLookup.GetReferenceValue("Relations", m2.value.ToString(), "bancs_Code_TO_filter_desc");

                                            r.MemberTypeDesc = CodeLookup.GetReferenceValue("Relations", m2.value, "bancs_Code_TO_filter_desc");



                                        }

                                    }
                                }


                                // Keeps the mobile number of the last Permanent contact that has
                                // one. proposerAddress and its contactDetails must be present,
                                // otherwise the loop throws into the inner catch.
                                foreach (var cd in g.entityDetail.entityDetails.proposerAddress.contactDetails)
                                {
                                    if (cd.typeOfContact =="Permanent")
                                    {
                                        if (cd.mobileNumber != null && cd.mobileNumber != "")
                                        {
                                            r.ProposalMobileNo = cd.mobileNumber.ToString();
                                        }
                                    }

                                    
                                }
                                
                                // All premium entries feed one PremiumDetails1 and are matched by
                                // exact name. For example, an entry named "Gross Premium" with
                                // value 1180 sets Gross_Premium to "1180". Unmatched names are
                                // ignored, and a repeated name keeps its last value.
                                for (int v1 = 0; v1 < g.entityDetail.premiumDetails.premiumDetails.Count; v1++)
                                {
                                    if (g.entityDetail.premiumDetails.premiumDetails[v1].name == "CGST Amount")
                                    {
                                        pr.CGST_Amount = g.entityDetail.premiumDetails.premiumDetails[v1].value.ToString();

                                    }
                                    if (g.entityDetail.premiumDetails.premiumDetails[v1].name == "SGST Amount")
                                    {
                                        pr.SGST_Amount = g.entityDetail.premiumDetails.premiumDetails[v1].value.ToString();

                                    }
                                    if (g.entityDetail.premiumDetails.premiumDetails[v1].name == "UTGST Amount")
                                    {
                                        pr.UTGST_Amount = g.entityDetail.premiumDetails.premiumDetails[v1].value.ToString();

                                    }
                                    if (g.entityDetail.premiumDetails.premiumDetails[v1].name == "IGST Amount")
                                    {
                                        pr.IGST_Amount = g.entityDetail.premiumDetails.premiumDetails[v1].value.ToString();

                                    }
                                    if (g.entityDetail.premiumDetails.premiumDetails[v1].name == "Gross Premium")
                                    {
                                        pr.Gross_Premium = g.entityDetail.premiumDetails.premiumDetails[v1].value.ToString();

                                    }
                                    if (g.entityDetail.premiumDetails.premiumDetails[v1].name == "Net Premium")
                                    {
                                        pr.Net_Premium = g.entityDetail.premiumDetails.premiumDetails[v1].value.ToString();

                                    }
                                    if (g.entityDetail.premiumDetails.premiumDetails[v1].name == "Tax Amount")
                                    {
                                        pr.Tax_Amount = g.entityDetail.premiumDetails.premiumDetails[v1].value.ToString();

                                    }
                                    if (g.entityDetail.premiumDetails.premiumDetails[v1].name == "Base Premium")
                                    {
                                        pr.Base_Premium = g.entityDetail.premiumDetails.premiumDetails[v1].value.ToString();

                                    }
                                    if (g.entityDetail.premiumDetails.premiumDetails[v1].name == "Discount Amount")
                                    {
                                        pr.Discount_Amount = g.entityDetail.premiumDetails.premiumDetails[v1].value.ToString();

                                    }
                                    if (g.entityDetail.premiumDetails.premiumDetails[v1].name == "Loading Amount")
                                    {
                                        pr.Loading_Amount = g.entityDetail.premiumDetails.premiumDetails[v1].value.ToString();

                                    }

                                 


                                }
                             

                                // Relations are scanned by role. POLICY-HOL supplies the client
                                // code, holder name and wellness flag, and AGENT supplies the
                                // intermediary code. With several parties of one role, the last
                                // one wins.
                                foreach (var rt in g.entityDetail.entityDetails.relations)
                                {
                                    if (rt.role == "POLICY-HOL")
                                    {
                                        r.ClientCode = rt.party.partyCode;
                                        // fullName is preferred; otherwise the name is built from
                                        // its parts, each followed by a space except the last
                                        // name. First A with last B gives "A B", while first A
                                        // alone gives "A " with a trailing space.
                                        if (!string.IsNullOrEmpty(rt.party.fullName))
                                            r.Policy_Holder_Name = rt.party.fullName;
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(rt.party.firstName))
                                            {
                                                r.Policy_Holder_Name = r.Policy_Holder_Name + rt.party.firstName+" ";
                                            }
                                            if (!string.IsNullOrEmpty(rt.party.middleName))
                                            {
                                                r.Policy_Holder_Name = r.Policy_Holder_Name + rt.party.middleName + " ";
                                            }
                                            if (!string.IsNullOrEmpty(rt.party.lastName))
                                            {
                                                r.Policy_Holder_Name += rt.party.lastName ;
                                            }
                                            
                                        }

                                        // EW_Policy becomes Y when a Wellness ID attribute has a
                                        // non-empty value; in every other case it keeps whatever
                                        // value it already had.
                                        foreach (var wid in rt.party.partyDetails)
                                        {
                                            if (wid.attributes.attributeName == "Wellness ID")
                                            {
                                                if (!string.IsNullOrEmpty(wid.attributes.attributeValue))
                                                {
                                                    r.EW_Policy = "Y";

                                                }

                                            }
                                            else if(wid.attributes.attributeName == "Wellness ID"&& (wid.attributes.attributeValue == null ||wid.attributes.attributeValue == ""))
                                            {
                                                r.EW_Policy = "N";
                                            }

                                        }
                                    }
                                    if (rt.role == "AGENT")
                                    {
                                        r.IntermediaryCode = rt.party.partyCode.ToString();

                                    }
                                }

                                // Only this path sets the success message. Renewal and refund data
                                // are not read from the response, so each of those lists gets one
                                // entry with all fields blank.
                                r.responsemessege = "Fetched Successfully";


                                re.Renewed_Policy_Number = "";
                                re.Renewed_Policy_Start_Date = "";
                                re.Renewed_Policy_Expiry_Date = "";
                                re.Renewed_Policy_Proposal_Number = "";

                                rf.Refund_Number = "";
                                rf.Refund_Amount = "";
                                rf.Refund_Type = "";
                                rf.Refund_Status = "";
                                rf.Payment_Mode = "";
                                r.premiumDetails.Add(pr);
                                proposal.RefundInfo.Add(rf);
                                proposal.ReneweInfo.Add(re);
                                proposal.Response.Add(r);
                                return proposal;

                            }




                            else
                            {
                                // A source name was given but does not match the proposal's
                                // source. Only the record with the message is returned, and the
                                // premium, refund and renewal lists stay empty.
                                r.responsemessege = "Enter Valid Source Name";
                                proposal.Response.Add(r);
                                return proposal;

                            }

                        }

                        else if (Sourcename == "" || Sourcename == null)
                        {
                            r.responsemessege = "Enter Source Name";
                            proposal.Response.Add(r);
                            return proposal;
                        }

                    }
                    
                    catch (Exception ex)
                    {
                        // Any failure while reading fields ends here. The record carries the
                        // exception message plus whatever fields were set before the failure, and
                        // execution falls through to the final return without premium, refund or
                        // renewal entries.
                        r.responsemessege = ex.Message;
                        proposal.Response.Add(r);
                    }
                }
            }
            catch
            {
                // Reached when the raw text cannot be parsed or has no response object, including
                // when the HTTP call failed and the text is an error message. The cleaned text is
                // parsed with the error shape, and the reply carries the fixed message "Invalid
                // Proposal Number" with one blank premium, refund and renewal entry.
                Invalidres invalid = new JavaScriptSerializer().Deserialize<Invalidres>(resindi);

                r.responsemessege = "Invalid Proposal Number";
                r.premiumDetails.Add(pr);
                proposal.RefundInfo.Add(rf);
                proposal.ReneweInfo.Add(re);
                proposal.Response.Add(r);



            }
            // Reached after the inner catch, or when responseCode is not "200"; the success and
            // source-name paths return earlier.
            return proposal;
        }
    }

}
