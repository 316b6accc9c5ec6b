-- Sample data for the stand-in database, used by the tests and the example alike.
INSERT INTO Area (AreaID, AreaName) VALUES (1, 'Main site'), (2, 'Shop');

INSERT INTO Page (PageID, PageMenuText, PageAreaID) VALUES
    (10, 'Home', 1), (11, 'Contact', 1), (20, 'Products', 2), (21, 'Cart', 2);

INSERT INTO Paragraph (ParagraphID, ParagraphPageID, ParagraphHeader, ParagraphModuleSystemName, ParagraphModuleSettings) VALUES
    (100, 11, 'Contact form', 'BasicForms',
        '<Settings><FormTemplate>Form.cshtml</FormTemplate><ReceiptTemplate>Receipt.cshtml</ReceiptTemplate><MailTemplate></MailTemplate></Settings>'),
    (101, 10, 'Sign in', 'UserManagementFrontend',
        '<Settings><LoginTemplate>Login.cshtml</LoginTemplate><CreateUserTemplate>CreateUser.cshtml</CreateUserTemplate></Settings>'),
    (102, 10, 'News', 'NewsV2', '<Settings><ListTemplate>News.cshtml</ListTemplate></Settings>'),
    (103, 10, 'Welcome', '', NULL),
    (200, 20, 'Product list', 'eCom_Catalog',
        '<Settings><ListTemplate>ProductList.cshtml</ListTemplate><ProductTemplate>Product.cshtml</ProductTemplate><PageSize>12</PageSize></Settings>'),
    (201, 21, 'Cart', 'eCom_CartV2',
        '<Settings><CartTemplate>Cart.cshtml</CartTemplate><ReceiptTemplate>OrderReceipt.cshtml</ReceiptTemplate><MailSenderEmail>shop@example.com</MailSenderEmail></Settings>');

INSERT INTO ScheduledTask (TaskID, TaskName, TaskAddInSettings) VALUES
    (1, 'Rebuild index', ''),
    (2, 'Export orders', '<Parameters><Parameter name="Destination" value="/Files/Export" /><Parameter name="Destination" value="/Files/Backup" /></Parameters>'),
    (3, 'Clean up logs', '<Parameters><Parameter name="Folder" value="/Files/Logs" /><Parameter name="DaysToKeep" value="30" /><Parameter name="Pattern" value="" /></Parameters>');
