create table s_hash ("key" TEXT, "type" TEXT, "value" TEXT);
