CREATE TABLE IDCard (
    CustID nvarchar(50),
    UserName nvarchar(50),
    Name nvarchar(50),
    sex nvarchar(10),
    folk nvarchar(20),
    birthday nvarchar(8),
    code nvarchar(18),
    addr nvarchar(200),
    agency nvarchar(100),
    startdate nvarchar(20),
    enddate nvarchar(20)
)
